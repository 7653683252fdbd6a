/*
 * Draws one XY legend box. It sizes and frames the box, builds a flat list of legend entries for
 * the chosen categorization, then walks a row/column grid to draw each entry's sample, checkbox
 * and text. Two parallel lists carry the entries: items holds every label, including subtitle
 * headers, and itemlist holds the series or layer objects behind the non-subtitle labels, so each
 * needs its own counter. Text is not drawn cell by cell; it is gathered into a batch and drawn
 * once, clipped to the inner viewport that GetRelativeLegendBoxViewport computes. DrawTextByWidth
 * shortens a string with an ellipsis until it fits a width, and ClipRectangleFToBounds trims a
 * rectangle to the same viewport.
 */
namespace Arction.Wpf.SemibindableCharting {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO.Compression;
    using System.Runtime.Serialization.Json;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Windows.Threading;
    using System.Linq;

    using System.Drawing.Drawing2D;
    using Arction.RenderingEngine;
    using Arction.Wpf.SemibindableCharting.SeriesXY;
    using Arction.Wpf.SemibindableCharting.Axes;
    using Arction.Wpf.SemibindableCharting.SampleData;
    using Arction.Wpf.SemibindableCharting.FastPostFiltering;
    using Arction.Wpf.SemibindableCharting.Titles;
    using Arction.Wpf.SemibindableCharting.Tools;
    using Arction.Wpf.SemibindableCharting.PlotEditors;
    using Arction.Wpf.SemibindableCharting.Views.ViewXY;
    using Arction.Wpf.SemibindableCharting.Views.ViewPi;
    using Arction.Wpf.SemibindableCharting.Views.View3D;
    using Arction.Wpf.SemibindableCharting.Collections;
    using Arction.Wpf.SemibindableCharting.Colorings;
    using Arction.Wpf.SemibindableCharting.DllIntializers;
    using Arction.Wpf.SemibindableCharting.Tools.Csv;
    using Arction.Wpf.Utils;
    using System.Windows.Automation.Peers;
    using System.Windows.Automation;
    using Arction.RenderingDefinitions;
    using Arction.Wpf.Utils.XmlPersistence;
    using Arction.Wpf.SemibindableCharting.Trials;
    using Arction.Wpf.SemibindableCharting.BindingTools;

    using VertexXYZ = Arction.Wpf.SemibindableCharting.Vertices.VertexXYZ;
    using VertexXYZW = Arction.Wpf.SemibindableCharting.Vertices.VertexXYZW;
    using Color = System.Drawing.Color;
    using Rectangle = System.Drawing.Rectangle;

    /// <summary>
    /// LightningChartUltimate control.
    /// </summary>
    public sealed partial class LightningChartUltimate : ContentControl, IChartNode, IWeakEventListener {

        /// <summary>
        /// Renders the legend box at position iIndex of m_viewXY.m_listLegendBoxes, so iIndex must
        /// be a valid index into that list. The same index is compared with each series'
        /// m_iLegendBoxIndex to decide which series belong to this box. An invisible box draws
        /// nothing, not even its frame.
        /// </summary>
        void RenderLegendBoxXY(int iIndex)
        {
            LegendBoxXY lbxy = m_viewXY.m_listLegendBoxes[iIndex];

            // Returning here skips sizing as well, so m_calcSizeData keeps whatever an earlier
            // pass left in it.
            if (!lbxy.m_bVisible)
                return;


            // Runs before any position or size is read, because the origin, outer size, row and
            // column counts, row height, column width and series lists below all come from
            // lbxy.m_calcSizeData.
            CalculateMaximumSizeOfLegendBox(lbxy);

            int iX = lbxy.m_calcSizeData.m_iX;
            int iY = lbxy.m_calcSizeData.m_iY;
            // The user offset is added only in relative positioning mode. In absolute mode the
            // calculated origin is used as is. For example, a calculated origin of (400, 30) with
            // offset (-10, 5) becomes (390, 35).
            if (!lbxy.m_bPosModeAbsolute && lbxy.m_offset != null)
            {
                iX += lbxy.m_offset.X;
                iY += lbxy.m_offset.Y;
            }

            // Total inset from the outer edge to the content: border width plus inner margin. With
            // a 2 px border and a 5 px margin this is 7. The same value goes to the frame drawing
            // and to every layout call, so both agree on where the content starts.
            int iRectOuterW = lbxy.m_iBorderWidth + lbxy.m_calcSizeData.m_iInnerMargin;
            // The frame is drawn before the emptiness check below, so a visible box with no
            // entries still shows its border and background.
            DrawOuterBox(lbxy, iX, iY, lbxy.m_calcSizeData.m_iOuterW, lbxy.m_calcSizeData.m_iOuterH, iRectOuterW, false);

            // Entries are built only if the sizing pass found at least one series or at least one
            // intensity layer for this box.
            if ((lbxy.m_calcSizeData.m_series != null && lbxy.m_calcSizeData.m_series.Count > 0) ||
                (lbxy.m_calcSizeData.m_IntensityLayers != null && lbxy.m_calcSizeData.m_IntensityLayers.Count > 0))
            {
                // Stays true only when no series on this box is shown that is something other than
                // an intensity series, which means the box holds only intensity entries. Only the
                // rows layout uses it, passing it to CalculateLayoutForRowsMode.
                bool bUseAllItems = true;
                if (lbxy.m_calcSizeData.m_series != null)
                {
                    foreach (SeriesBaseXY serie in lbxy.m_calcSizeData.m_series)
                    {
                        if (!(serie is IntensitySeriesBase) && 
                            serie.m_bShowInLegendBox &&
                            serie.m_iLegendBoxIndex == iIndex)
                        {
                            bUseAllItems = false;
                            break;
                        }
                    }
                }

                // items and itemlist grow in step for series and layers. Subtitle headers go only
                // into items, so once a header exists, the same index no longer points to the same
                // entry in the two lists.
                List<LegendBoxItem> items = new List<LegendBoxItem>();
                List<object> itemlist = new List<object>();

                string text = "";

                // SeriesType mode groups entries under one header per series kind, in the fixed
                // order used by GetSeriesFromView.
                if (lbxy.m_enumCategorization == LegendBoxCategorization.SeriesType)
                {
                    //Series type
                    GetSeriesFromView(ref lbxy.m_calcSizeData, items, itemlist, iIndex);
                }
                else if(lbxy.m_enumCategorization == LegendBoxCategorization.YAxes)
                {
                    //YAxes
                    int iYAxisIncrease = 0;
                    // YAxes mode adds one header per Y axis, titled with the axis title, followed
                    // by that axis' series. iYAxisIncrease tracks the axis' position in
                    // m_listYAxes and is compared with each series' m_iAssignYAxisIndex.
                    foreach (AxisY yaxis in m_viewXY.m_listYAxes)
                    {
                        foreach (SeriesBaseXY serie in lbxy.m_calcSizeData.m_series)
                        {
                            // The header is added at most once per axis, at the first matching
                            // series, and only if some series in the sizing list is assigned to
                            // this axis, marked for the legend and on this box. An axis with no
                            // such series gets no header.
                            if (iYAxisIncrease == serie.m_iAssignYAxisIndex && serie.m_bShowInLegendBox && serie.m_iLegendBoxIndex == iIndex)
                            {
                                items.Add(new LegendBoxItem(yaxis.m_title.m_strTitleText, Rectangle.Empty, true));
                                break;
                            }
                        }

                        //Individual series under y-axis
                        IList<SeriesBaseXY> assignedSeries = m_viewXY.GetSeriesOfAxisY(yaxis);
                        // The entries come from GetSeriesOfAxisY. They must also pass
                        // IsShownInLegendBox, belong to this box and carry the same axis index.
                        // The text that IsShownInLegendBox returns becomes the label.
                        foreach (SeriesBaseXY serie in assignedSeries)
                        {
                            if (serie.IsShownInLegendBox(out text) && serie.m_iLegendBoxIndex == iIndex && serie.m_iAssignYAxisIndex == iYAxisIncrease)
                            {
                                items.Add(new LegendBoxItem(text, Rectangle.Empty, false));
                                itemlist.Add(serie);
                            }
                        }

                        // Advanced once per axis, whether or not anything was added, so it stays
                        // equal to the axis' position in the list.
                        iYAxisIncrease++;
                    }

                    
                    // Intensity layers are appended after all axes, with no header of their own.
                    // Each PersistentSeriesRenderingIntensityLayer with m_bShowTextInLegendBox set
                    // adds one entry labeled with its title text. The legend-box index is not
                    // compared here.
                    foreach (PersistentSeriesRenderingLayerBase layer in m_viewXY.m_listPersistentSeriesRenderingLayers)
                    {
                        if (layer is PersistentSeriesRenderingIntensityLayer)
                        {
                            PersistentSeriesRenderingIntensityLayer intensityLayer = layer as PersistentSeriesRenderingIntensityLayer;
                            if (intensityLayer.m_bShowTextInLegendBox)
                            {
                                items.Add(new LegendBoxItem(intensityLayer.m_titleItem.m_strTitleText, Rectangle.Empty, false));
                                itemlist.Add(layer);
                            }
                        }
                    }
                }
                else
                {
                    //SeriesName
                    foreach (SeriesBaseXY serie in lbxy.m_calcSizeData.m_series)
                    {
                        // SeriesName mode adds no headers. Each series in the sizing list that
                        // IsShownInLegendBox accepts gets one entry, in list order, labeled with
                        // the text that call returns.
                        if (serie.IsShownInLegendBox(out text))
                        {
                            items.Add(new LegendBoxItem(text, Rectangle.Empty, false));
                            itemlist.Add(serie);
                        }
                    }

                    
                    // As in the YAxes branch, shown intensity layers come after the series, so
                    // intensity layers are always the last entries in both modes.
                    foreach (PersistentSeriesRenderingLayerBase layer in m_viewXY.m_listPersistentSeriesRenderingLayers)
                    {
                        if (layer is PersistentSeriesRenderingIntensityLayer)
                        {
                            PersistentSeriesRenderingIntensityLayer intensityLayer = layer as PersistentSeriesRenderingIntensityLayer;
                            if (intensityLayer.m_bShowTextInLegendBox)
                            {
                                items.Add(new LegendBoxItem(intensityLayer.m_titleItem.m_strTitleText, Rectangle.Empty, false));
                                itemlist.Add(layer);
                            }
                        }
                    }
                }



                // iItemCounter indexes items (labels, including headers) and iItemCounter2 indexes
                // itemlist (drawn targets). Both start at the first entry and move forward by one
                // grid cell at a time.
                int iItemCounter = 0;
                int iItemCounter2 = 0;

                // Whether the intensity color scale is switched on for this box.
                bool bColorLegendBoxVisible = lbxy.m_legendBoxIntensityScale.m_bVisible;
                // True when the sizing pass found intensity layers for this box.
                bool bPaletteLegendBoxVisible = lbxy.m_calcSizeData.m_IntensityLayers != null && lbxy.m_calcSizeData.m_IntensityLayers.Count > 0;
                // Requires both intensity layers and a visible color scale. The layout calls use
                // it to reserve room for palette samples.
                bool bPaletteLGBVisible = bPaletteLegendBoxVisible && bColorLegendBoxVisible;

                //for columns
                if (lbxy.m_layout == LegendBoxLayout.Column || lbxy.m_layout == LegendBoxLayout.HorizontalRowSpan)
                {
                    // Scroll bar positions are truncated to whole pixels and shift every cell. A
                    // missing scroll bar means no scrolling on that axis.
                    int iLayoutOffsetX = (lbxy.m_horizontalScrollBar != null) ? (int)lbxy.m_horizontalScrollBar.Value : 0;
                    int iLayoutOffsetY = (lbxy.m_verticalScrollBar != null) ? (int)lbxy.m_verticalScrollBar.Value : 0;

                    // Collects the text of every cell so it can be drawn in a single clipped call
                    // after the loops, rather than once per cell.
                    List<BatchTextDrawItem> batchTextDrawItems = new List<BatchTextDrawItem>();

                    // Column layout fills the grid column by column: c is the outer loop and r the
                    // inner one. With 3 rows, entries 0–2 fill column 0 and entries 3–5 fill
                    // column 1.
                    for (int c = 0; c < lbxy.m_calcSizeData.m_iCols; c++)
                    {
                        for (int r = 0; r < lbxy.m_calcSizeData.m_iRows; r++)
                        {
                            
                            // Stops filling once either list runs out. The break leaves only the
                            // row loop, so each later column enters and breaks at once. A header
                            // placed after the last itemlist target is therefore never drawn.
                            if (iItemCounter >= items.Count ||
                                iItemCounter2 >= itemlist.Count)
                            {
                                break;
                            }
                            
                            // When DrawSubtitle clears this flag, iItemCounter2 does not move.
                            // That keeps itemlist pointing at the next real target while items
                            // moves past the header.
                            bool bIncreaseItemCounter2 = true;
                            //Subtitle?
                            if (items[iItemCounter].IsSubtitle)
                            {
                                // Header cells are laid out by DrawSubtitle from the row, column,
                                // cell size, scroll offsets, inset and column gap. They use the
                                // category color, and their text goes into the batch.
                                DrawSubtitle(lbxy,
                                            iX, iY,
                                            r, c,
                                            lbxy.m_calcSizeData.m_iRowH, lbxy.m_calcSizeData.m_iColW,
                                            iLayoutOffsetX, iLayoutOffsetY,
                                            iRectOuterW,
                                            lbxy.m_calcSizeData.m_iColumnGap,
                                            lbxy.m_colorCategory,
                                            items, iItemCounter,
                                            out bIncreaseItemCounter2,
                                            batchTextDrawItems);
                            }
                            else
                            {
                                bIncreaseItemCounter2 = true;
                                // The label text comes from items[iItemCounter] and the object
                                // from itemlist[iItemCounter2]. Both must refer to the same entry
                                // for the text to match its sample.
                                object target = itemlist[iItemCounter2];
                                Color color = lbxy.m_colorSeriesTitle;
                                // With per-series title colors on, a series supplies its own title
                                // color and an intensity layer uses its title item's color. Any
                                // other target keeps the box-wide series title color.
                                if (lbxy.m_bUseSeriesTitlesColors)
                                {
                                    if (target is SeriesBaseXY)
                                        color = (target as SeriesBaseXY).GetColorSeriesTitle();
                                    else if (target is PersistentSeriesRenderingIntensityLayer)
                                        color = (target as PersistentSeriesRenderingIntensityLayer).m_titleItem.m_color;
                                }


                                int iLayoutX;
                                int iLayoutY;
                                int iRectW;
                                int iRectH;

                                int iSubLayoutX;
                                int iSubLayoutY;
                                int iColorSampleW;
                                int iColorSampleH;

                                // Computes this cell's position and size plus the sub-rectangle
                                // and color-sample size for the sample, from the grid origin,
                                // inset, scroll offsets, cell index, column gap and the palette
                                // flags. It may also update the shared horizontal sample size in
                                // m_calcSizeData.
                                CalculateLayout(lbxy,
                                                iX, iY,
                                                iRectOuterW, 
                                                iLayoutOffsetX, iLayoutOffsetY,
                                                c, r,
                                                lbxy.m_calcSizeData.m_iColW, lbxy.m_calcSizeData.m_iRowH,
                                                lbxy.m_calcSizeData.m_iColumnGapPx,
                                                bPaletteLGBVisible, bPaletteLegendBoxVisible,
                                                out iLayoutX, out iLayoutY, out iRectW, out iRectH,
                                                out iSubLayoutX, out iSubLayoutY, out iColorSampleW, out iColorSampleH,
                                                ref lbxy.m_calcSizeData.m_sampleSizeX);

                                // Grid and mesh intensity series draw a palette sample instead of
                                // a line or fill sample. They pass their visibility, contour
                                // width, tone color, fill style, title, palette and units. The
                                // shared sample size and offset fields in m_calcSizeData are
                                // updated by reference.
                                if (target is IntensityGridSeries || target is IntensityMeshSeries)
                                {
                                    IntensitySeriesBase meshseries = target as IntensitySeriesBase;
                                    DrawIntensityLegendSample( iColorSampleW, iColorSampleH,
                                                       iRectW, iRectH, 
                                                       meshseries, lbxy.m_calcSizeData.m_paintMode, meshseries.m_bVisible, meshseries.m_bShowInLegendBox, meshseries.m_contourLineStyle.m_fWidth, 
                                                       meshseries.m_toneColor, 
                                                       IntensityMeshSeries.GetSurfaceMeshFillStyle(meshseries),
                                                       meshseries.m_title, meshseries.m_palette, meshseries.m_strUnitsText, 
                                                       4, 
                                                       lbxy.m_calcSizeData.m_bmpImageToBackground, 
                                                       ref lbxy.m_calcSizeData.m_sampleSizeX,
                                                       ref lbxy.m_calcSizeData.m_sampleSizeY ,
                                                       ref lbxy.m_calcSizeData.m_sampleXOffset ,
                                                       items, batchTextDrawItems, lbxy);
                                }
                                else if (target is PersistentSeriesRenderingIntensityLayer)
                                {
                                    // Persistent intensity layers reuse the intensity sample
                                    // drawing with fixed values: always visible, zero contour
                                    // width, white tone and fill paletted by Y. Title, palette and
                                    // units come from the layer.
                                    PersistentSeriesRenderingIntensityLayer layer = target as PersistentSeriesRenderingIntensityLayer;
                                    //persistent layer just use MeshSeries draw legendbox method
                                    DrawIntensityLegendSample(iColorSampleW, iColorSampleH,
                                                       iRectW, iRectH,
                                                       layer, lbxy.m_calcSizeData.m_paintMode, true, layer.m_bShowTextInLegendBox, 0, 
                                                       Color.White, 
                                                       Arction.Wpf.SemibindableCharting.Surfaces.SurfaceFillStyle.PalettedByY,
                                                       layer.m_titleItem.Title, layer.m_palette, layer.m_strUnitsText, 
                                                       4, 
                                                       lbxy.m_calcSizeData.m_bmpImageToBackground, 
                                                       ref lbxy.m_calcSizeData.m_sampleSizeX,
                                                       ref lbxy.m_calcSizeData.m_sampleSizeY,
                                                       ref lbxy.m_calcSizeData.m_sampleXOffset,
                                                       items, batchTextDrawItems, lbxy);
                                }
                                else
                                {
                                    // Every other target is drawn as a standard sample, a symbol
                                    // or line of size m_sizeSample and width m_sizeLineWidth with
                                    // a gap, followed by the label text and an optional checkbox.
                                    // The target is passed as SeriesBaseXY.
                                    DrawNormalLegendSample(lbxy,
                                                            target as SeriesBaseXY,
                                                            items[iItemCounter].Text,
                                                            color,
                                                            lbxy.m_calcSizeData.m_paintMode,
                                                            iRectW, iRectH,
                                                            lbxy.m_iSampleGap,
                                                            iSubLayoutX, iSubLayoutY,
                                                            lbxy.m_sizeSample,
                                                            lbxy.m_sizeLineWidth,
                                                            iLayoutX, iLayoutY,
                                                            lbxy.m_bShowCheckboxes, ref batchTextDrawItems);
                                }
                            }
                            
                            // Headers may hold this counter still. Every other cell moves both
                            // counters by one.
                            if (bIncreaseItemCounter2)
                                iItemCounter2++;

                            iItemCounter++;
                        }
                    }
                    // Text is drawn only if the inner viewport has a positive width and height.
                    // The viewport excludes the border and, for a fixed-size box, the scroll bar
                    // strips, so scrolled text cannot spill outside the frame.
                    RectangleF legendBoxViewportRect = GetRelativeLegendBoxViewport(lbxy, false);
                    if (legendBoxViewportRect.Height > 0 && legendBoxViewportRect.Width > 0)
                    {
                        // The renderer's clip rectangle is saved and then restored after the batch
                        // is drawn, so later drawing outside the legend is not clipped to it.
                        RectangleF backup = m_rd.GetClipRect();
                        m_rd.SetClipRect(legendBoxViewportRect);
                        m_rd.DrawRotatedStringBatch(batchTextDrawItems, false);
                        m_rd.SetClipRect(backup);
                    }

                    // Batch items are disposed even when the viewport was empty and nothing was
                    // drawn.
                    foreach (BatchTextDrawItem item in batchTextDrawItems)
                        item.Dispose();
                }
                else
                {
                    //for rows
                    
                    int iLayoutOffsetX = (lbxy.m_horizontalScrollBar != null) ? (int)lbxy.m_horizontalScrollBar.Value : 0;
                    // The rows layout takes its scroll offsets the same way as the column layout.
                    int iLayoutOffsetY = (lbxy.m_verticalScrollBar != null) ? (int)lbxy.m_verticalScrollBar.Value : 0;

                    List<BatchTextDrawItem> batchTextDrawItems = new List<BatchTextDrawItem>();

                    // Row layout fills the grid row by row: r is the outer loop and c the inner
                    // one. With 2 columns, entries 0 and 1 form row 0 and entries 2 and 3 form row
                    // 1.
                    for (int r = 0; r < lbxy.m_calcSizeData.m_iRows; r++)
                    {
                        for (int c = 0; c < lbxy.m_calcSizeData.m_iCols; c++)
                        {
                            // Same end-of-list rule as the column layout: the break ends the
                            // current row, and each remaining row breaks at once.
                            if (iItemCounter >= items.Count ||
                                iItemCounter2 >= itemlist.Count)
                            {
                                break;
                            }

                            bool bIncreaseItemCounter2 = true;
                            //Subtitle?
                            if (items[iItemCounter].IsSubtitle)
                            {
                                DrawSubtitle(lbxy,
                                            iX, iY,
                                            r, c,
                                            lbxy.m_calcSizeData.m_iRowH, lbxy.m_calcSizeData.m_iColW,
                                            iLayoutOffsetX, iLayoutOffsetY, 
                                            iRectOuterW, 
                                            lbxy.m_calcSizeData.m_iColumnGap,
                                            lbxy.m_colorCategory, 
                                            items, iItemCounter,
                                            out bIncreaseItemCounter2,
                                            batchTextDrawItems);
                            }
                            else
                            {
                                bIncreaseItemCounter2 = true;
                                object target = itemlist[iItemCounter2];
                                Color color = lbxy.m_colorSeriesTitle;
                                // Unlike the column layout, only series take their own title color
                                // here. Intensity layers keep the box-wide title color.
                                if (lbxy.m_bUseSeriesTitlesColors && target is SeriesBaseXY)
                                    color = (target as SeriesBaseXY).GetColorSeriesTitle();

                                int iLayoutX;
                                int iLayoutY;
                                int iRectW;
                                int iRectH;

                                int iSubLayoutX;
                                int iSubLayoutY;
                                int iColorSampleW;
                                int iColorSampleH;

                                // Row-mode layout takes bUseAllItems in place of the
                                // palette-presence flag that the column layout receives. Its
                                // outputs are used in the same way.
                                CalculateLayoutForRowsMode(   lbxy,
                                                            iX, iY,
                                                            iRectOuterW, 
                                                            iLayoutOffsetX, iLayoutOffsetY,
                                                            c, r, 
                                                            lbxy.m_calcSizeData.m_iColW, lbxy.m_calcSizeData.m_iRowH,
                                                            lbxy.m_calcSizeData.m_iColumnGapPx,
                                                            bPaletteLGBVisible, bUseAllItems,
                                                            out iLayoutX, out iLayoutY, out iRectW, out iRectH,
                                                            out iSubLayoutX, out iSubLayoutY, out iColorSampleW, out iColorSampleH,
                                                            ref lbxy.m_calcSizeData.m_sampleSizeX);
                                 
                                // Row-mode intensity sample. It also receives the text height from
                                // the sizing pass, plus a flag passed as false.
                                if (target is IntensityGridSeries || target is IntensityMeshSeries)
                                {
                                    IntensitySeriesBase meshseries = target as IntensitySeriesBase;
                                    DrawIntensityLegendSampleForRowsMode(   iColorSampleW, iColorSampleH,
                                                                            meshseries, lbxy.m_calcSizeData.m_paintMode, 
                                                                            lbxy.m_calcSizeData.m_iTextHeight,
                                                                             false, iRectW, iRectH,
                                                                             meshseries.m_bVisible, meshseries.m_bShowInLegendBox, meshseries.m_contourLineStyle.m_fWidth,
                                                                             meshseries.m_toneColor, 
                                                                             IntensityMeshSeries.GetSurfaceMeshFillStyle(meshseries),
                                                                            meshseries.m_title, meshseries.m_palette, meshseries.m_strUnitsText, 
                                                                            4, 
                                                                            lbxy.m_calcSizeData.m_bmpImageToBackground, 
                                                                            ref lbxy.m_calcSizeData.m_sampleSizeX,
                                                                            ref lbxy.m_calcSizeData.m_sampleSizeY ,
                                                                            ref lbxy.m_calcSizeData.m_sampleXOffset ,
                                                                            items, batchTextDrawItems, lbxy);
                                }
                                else if (target is PersistentSeriesRenderingIntensityLayer)
                                {
                                    PersistentSeriesRenderingIntensityLayer layer = target as PersistentSeriesRenderingIntensityLayer;
                                    // Persistent layers again use fixed values here: always
                                    // visible, zero contour width, white tone and fill paletted by
                                    // Y.
                                    DrawIntensityLegendSampleForRowsMode(iColorSampleW, iColorSampleH,
                                                                            layer, lbxy.m_calcSizeData.m_paintMode,
                                                                            lbxy.m_calcSizeData.m_iTextHeight,
                                                                             false, iRectW, iRectH,
                                                                             true, layer.m_bShowTextInLegendBox, 0, 
                                                                             Color.White,
                                                                             Arction.Wpf.SemibindableCharting.Surfaces.SurfaceFillStyle.PalettedByY,
                                                                            layer.m_titleItem.Title, layer.m_palette, layer.m_strUnitsText, 
                                                                            4, 
                                                                            lbxy.m_calcSizeData.m_bmpImageToBackground, 
                                                                            ref lbxy.m_calcSizeData.m_sampleSizeX,
                                                                            ref lbxy.m_calcSizeData.m_sampleSizeY,
                                                                            ref lbxy.m_calcSizeData.m_sampleXOffset,
                                                                            items, batchTextDrawItems, lbxy);
                                }
                                else
                                {
                                    // Non-intensity targets use the same standard sample drawing
                                    // as the column layout.
                                    DrawNormalLegendSample( lbxy,
                                                            target as SeriesBaseXY,
                                                            items[iItemCounter].Text,
                                                            color,
                                                            lbxy.m_calcSizeData.m_paintMode,
                                                            iRectW, iRectH,
                                                            lbxy.m_iSampleGap,
                                                            iSubLayoutX, iSubLayoutY,
                                                            lbxy.m_sizeSample,
                                                            lbxy.m_sizeLineWidth,
                                                            iLayoutX, iLayoutY,
                                                            lbxy.m_bShowCheckboxes, ref batchTextDrawItems );
                                } 
                            }

                            if (bIncreaseItemCounter2)
                                iItemCounter2++;

                            iItemCounter++;
                        }
                    }
                    // Draws the collected text clipped to the inner viewport, then restores the
                    // previous clip, as in the column layout.
                    RectangleF legendBoxViewportRect = GetRelativeLegendBoxViewport(lbxy, false);
                    if (legendBoxViewportRect.Height > 0 && legendBoxViewportRect.Width > 0)
                    {
                        RectangleF backup = m_rd.GetClipRect();
                        m_rd.SetClipRect(legendBoxViewportRect);
                        m_rd.DrawRotatedStringBatch(batchTextDrawItems, false);
                        m_rd.SetClipRect(backup);
                    }

                    // Disposes the batch items after drawing, or even when nothing was drawn.
                    foreach (BatchTextDrawItem item in batchTextDrawItems)
                        item.Dispose();

                }
            }
        }
        

        /// <summary>
        /// Shortens s in place so that its measured width, plus an ellipsis, fits r.Width. fun
        /// measures a string in font f and returns its device size; r itself is only read. A null s
        /// is left unchanged. An empty or one-character string becomes "..." without being
        /// measured.
        /// </summary>
        void DrawTextByWidth(ref string s, Font f, FDrawString fun, ref RectangleF r)
        {
            if (s != null)
            {
                // Number of characters kept before the ellipsis. The first candidate already drops
                // the last character, so a non-null s always ends in "..." on return.
                int iCutCounter = s.Length - 1;
                if (0 < iCutCounter)
                {
                    // For "Pressure" (8 characters) the first candidate is "Pressur...". Each pass
                    // of the loop below drops one more character ("Pressu...", "Press...", and so
                    // on) until the measured width fits or nothing is left.
                    string ss = s.Substring(0, iCutCounter) + "...";
                    Rectangle devsize = fun(ss, f);

                    // Measurement happens once per candidate, so a long string that is far too
                    // wide costs one measurement per removed character.
                    while (r.Width < devsize.Width && 0 < iCutCounter)
                    {
                        iCutCounter--;
                        
                        if (0 < iCutCounter)
                        {
                            ss = s.Substring(0, iCutCounter) + "...";
                            devsize = fun(ss, f);
                        }
                        else
                        {
                            // When every character has been cut, the result is the bare ellipsis.
                            // It is not measured, so it may still be wider than r.
                            ss = "...";
                            break;
                        }
                    }
                    s = ss;
                }
                else
                {
                    s = "...";
                }
            }
        }

        /// <summary>
        /// Builds the SeriesType entry list. For each series kind in a fixed order (freeform
        /// point-line, point-line, sample, constant line, bar, band, area, high-low, intensity
        /// grid, intensity mesh, polygon, stock, line collection, then persistent intensity layers)
        /// it adds a header and then that kind's entries. This order is the display order.
        /// </summary>
        void GetSeriesFromView(ref LegendBoxCalcSizeData cfg, List<LegendBoxItem> items, List<object> itemlist, int iIndex)
        {
            // Whether a header is added depends only on the category flag the sizing pass left in
            // cfg, not on whether any series below actually qualifies. The header text is a fixed
            // English literal.
            if (cfg.m_bCategoryFreeformPointLineVisible)//data points
            { 
                items.Add(new LegendBoxItem("Data Points", Rectangle.Empty, true));
            }
            // A series qualifies when m_bShowInLegendBox is set and its m_iLegendBoxIndex equals
            // iIndex. The label is its title text, and the series is added to itemlist in the same
            // order.
            foreach (FreeformPointLineSeries cs in m_viewXY.m_listFreeformPointLineSeries)
            {
                if (cs.m_bShowInLegendBox && cs.m_iLegendBoxIndex == iIndex)
                {
                    items.Add(new LegendBoxItem(cs.m_title.m_strTitleText, Rectangle.Empty, false));
                    itemlist.Add(cs);
                }
            }

            if (cfg.m_bCategoryPointLineVisible)//point-line
            {
                items.Add(new LegendBoxItem("Point-Line", Rectangle.Empty, true));
            }
            foreach (PointLineSeries cs in m_viewXY.m_listPointLineSeries)
            {
                if (cs.m_bShowInLegendBox && cs.m_iLegendBoxIndex == iIndex)
                {
                    items.Add(new LegendBoxItem(cs.m_title.m_strTitleText, Rectangle.Empty, false));
                    itemlist.Add(cs);
                }
            }

            if (cfg.m_bCategorySampleVisible) //sample
            {
                items.Add(new LegendBoxItem("Sample", Rectangle.Empty, true));
            }
            foreach (SampleDataSeries cs in m_viewXY.m_listSampleDataSeries)
            {
                if (cs.m_bShowInLegendBox && cs.m_iLegendBoxIndex == iIndex)
                {
                    items.Add(new LegendBoxItem(cs.m_title.m_strTitleText, Rectangle.Empty, false));
                    itemlist.Add(cs);
                }
            }


            if (cfg.m_bCategoryConstantLinesVisible) //Constant
            {
                items.Add(new LegendBoxItem("Constant", Rectangle.Empty, true));
            }
            foreach (ConstantLine cs in m_viewXY.m_listConstantLineSeries)
            {
                if (cs.m_bShowInLegendBox && cs.m_iLegendBoxIndex == iIndex)
                {
                    items.Add(new LegendBoxItem(cs.m_title.m_strTitleText, Rectangle.Empty, false));
                    itemlist.Add(cs);
                }
            }


            if (cfg.m_bCategoryBarsVisible)//bar
            {
                items.Add(new LegendBoxItem("Bar", Rectangle.Empty, true));
            }
            foreach (BarSeries cs in m_viewXY.m_listBarSeries)
            {
                if (cs.m_bShowInLegendBox && cs.m_iLegendBoxIndex == iIndex)
                {
                    items.Add(new LegendBoxItem(cs.m_title.m_strTitleText, Rectangle.Empty, false));
                    itemlist.Add(cs);
                }
            }


            if (cfg.m_bCategoryBandsVisible)//Band
            {
                items.Add(new LegendBoxItem("Band", Rectangle.Empty, true));
            }
            foreach (Band cs in m_viewXY.m_listBands)
            {
                if (cs.m_bShowInLegendBox && cs.m_iLegendBoxIndex == iIndex)
                {
                    items.Add(new LegendBoxItem(cs.m_title.m_strTitleText, Rectangle.Empty, false));
                    itemlist.Add(cs);
                }
            }


            if (cfg.m_bCategoryAreasVisible) //area
            {
                items.Add(new LegendBoxItem("Area", Rectangle.Empty, true));
            }
            foreach (AreaSeries cs in m_viewXY.m_listAreaSeries)
            {
                if (cs.m_bShowInLegendBox && cs.m_iLegendBoxIndex == iIndex)
                {
                    items.Add(new LegendBoxItem(cs.m_title.m_strTitleText, Rectangle.Empty, false));
                    itemlist.Add(cs);
                }
            }

            if (cfg.m_bCategoryHighLowVisible)//high low
            {
                items.Add(new LegendBoxItem("High Low", Rectangle.Empty, true));
            }
            foreach (HighLowSeries cs in m_viewXY.m_listHighLowSeries)
            {
                if (cs.m_bShowInLegendBox && cs.m_iLegendBoxIndex == iIndex)
                {
                    items.Add(new LegendBoxItem(cs.m_title.m_strTitleText, Rectangle.Empty, false));
                    itemlist.Add(cs);
                }
            }


            if (cfg.m_bCategoryIntensityGridsVisible)// Intensity Grid
            {
                items.Add(new LegendBoxItem("Intensity Grid", Rectangle.Empty, true));
            }
            foreach (IntensityGridSeries cs in m_viewXY.m_listIntensityGridSeries)
            {
                if (cs.m_bShowInLegendBox && cs.m_iLegendBoxIndex == iIndex)
                {
                    items.Add(new LegendBoxItem(cs.m_title.m_strTitleText, Rectangle.Empty, false));
                    itemlist.Add(cs);
                }
            }


            if (cfg.m_bCategoryIntensityMeshesVisible)//Intensity Mesh
            {
                items.Add(new LegendBoxItem("Intensity Mesh", Rectangle.Empty, true));
            }
            foreach (IntensityMeshSeries cs in m_viewXY.m_listIntensityMeshSeries)
            {
                if (cs.m_bShowInLegendBox && cs.m_iLegendBoxIndex == iIndex)
                {
                    items.Add(new LegendBoxItem(cs.m_title.m_strTitleText, Rectangle.Empty, false));
                    itemlist.Add(cs);
                }
            }


            if (cfg.m_bCategoryPolygonsVisible)//Polygon
            {
                items.Add(new LegendBoxItem("Polygon", Rectangle.Empty, true));
            }
            foreach (PolygonSeries cs in m_viewXY.m_listPolygonSeries)
            {
                if (cs.m_bShowInLegendBox && cs.m_iLegendBoxIndex == iIndex)
                {
                    items.Add(new LegendBoxItem(cs.m_title.m_strTitleText, Rectangle.Empty, false));
                    itemlist.Add(cs);
                }
            }


            if (cfg.m_bCategoryStockSticksVisible)//StockStick
            {
                items.Add(new LegendBoxItem("StockStick", Rectangle.Empty, true));
            }
            foreach (StockSeries cs in m_viewXY.m_listStockStickSeries)
            {
                if (cs.m_bShowInLegendBox && cs.m_iLegendBoxIndex == iIndex)
                {
                    items.Add(new LegendBoxItem(cs.m_title.m_strTitleText, Rectangle.Empty, false));
                    itemlist.Add(cs);
                }
            }

            if (cfg.m_bCategoryLinesVisible)//Line Collection
            {
                items.Add(new LegendBoxItem("Line Collection", Rectangle.Empty, true));
            }
            foreach (LineCollection cs in m_viewXY.m_listLineCollections)
            {
                if (cs.m_bShowInLegendBox && cs.m_iLegendBoxIndex == iIndex)
                {
                    items.Add(new LegendBoxItem(cs.m_title.m_strTitleText, Rectangle.Empty, false));
                    itemlist.Add(cs);
                }
            }


            // Intensity layers get their own header, controlled by the palette-colored layer flag
            // in cfg.
            if (cfg.m_bCategoryPaletteColoredIntensityLayersVisible)//Persistent Intensity Rendering Layer
            {
                items.Add(new LegendBoxItem("Persistent Intensity Rendering Layer", Rectangle.Empty, true));
            }
            // Only PersistentSeriesRenderingIntensityLayer instances with m_bShowTextInLegendBox
            // set are listed. Other layer types are skipped, and the layer's legend-box index is
            // not checked.
            foreach (PersistentSeriesRenderingLayerBase layer in m_viewXY.m_listPersistentSeriesRenderingLayers)
            {
                if (layer is PersistentSeriesRenderingIntensityLayer)
                {
                    PersistentSeriesRenderingIntensityLayer intensityLayer = layer as PersistentSeriesRenderingIntensityLayer;
                    if (intensityLayer.m_bShowTextInLegendBox)
                    {
                        items.Add(new LegendBoxItem(intensityLayer.m_titleItem.m_strTitleText, Rectangle.Empty, false));
                        itemlist.Add(layer);
                    }
                }
            }
        }

        #region Static methods

        /// <summary>
        /// Trims rect in place to the legend's inner viewport. Returns false when rect lies
        /// entirely outside the viewport or ends with no area; rect may already be partly changed
        /// when false is returned. With bAllowScrollbarSpace true, the scroll bar strips count as
        /// part of the viewport.
        /// </summary>
        static bool ClipRectangleFToBounds(LegendBoxBase lbx, ref RectangleF rect, bool bAllowScrollbarSpace = false)
        {
            RectangleF bounds = GetRelativeLegendBoxViewport(lbx, bAllowScrollbarSpace);

            // Edges are treated as inclusive pixels, so the last pixel of rect is X + Width - 1.
            // With bounds starting at X=10, rect X=4, W=8 ends at 11 and is trimmed to X=10, W=2.
            // With W=7 it ends at 10 and counts as outside, so false is returned.
            if (rect.X < bounds.X)
            {
                if (rect.X + rect.Width - 1 <= bounds.X)
                    return false;
                else
                {
                    rect.Width = rect.Width - (bounds.X - rect.X);
                    rect.X = bounds.X;
                }
            }
            // Right edge: with bounds X=10, W=100, the last bounds pixel is 109. A rect at X=100,
            // W=20 is cut to W=10. A rect starting at X=109 or later is rejected.
            if (rect.X + rect.Width - 1 > bounds.X + bounds.Width - 1)
            {
                if (rect.X >= bounds.X + bounds.Width - 1)
                    return false;
                else
                    rect.Width = bounds.X + bounds.Width - rect.X;
            }
            // Top edge, handled the same way as the left edge.
            if (rect.Y < bounds.Y)
            {
                if (rect.Y + rect.Height - 1 <= bounds.Y)
                    return false;
                else
                {
                    rect.Height = rect.Height - (bounds.Y - rect.Y);
                    rect.Y = bounds.Y;
                }
            }

            // Bottom edge, handled the same way as the right edge, using the height.
            if (rect.Y + rect.Height - 1 > bounds.Y + bounds.Height - 1)
            {
                if (rect.Y >= bounds.Y + bounds.Height - 1)
                    return false;
                else
                    rect.Height = bounds.Y + bounds.Height - rect.Y;
            }


            // A final area check catches rectangles that arrived with zero or negative size.
            if (rect.Height > 0 && rect.Width > 0)
                return true;
            return false;
        }

        /// <summary>
        /// Returns the area inside the legend border, in the same coordinates as m_borderRect. For
        /// a fixed-size box it also excludes the scroll bar strips, unless bAllowScrollbarSpace is
        /// true. The result is clamped so it never starts at a negative coordinate.
        /// </summary>
        static RectangleF GetRelativeLegendBoxViewport(LegendBoxBase lbx, bool bAllowScrollbarSpace = false)
        {
            // Starts from the border rectangle and insets it by the border width on every side. A
            // 200×100 rect with a 2 px border becomes 196×96, moved 2 px right and down.
            RectangleF res = (RectangleF)lbx.m_borderRect;

            res.X = res.X + lbx.m_iBorderWidth;
            res.Y = res.Y + lbx.m_iBorderWidth;
            res.Width -= (lbx.m_iBorderWidth * 2);
            res.Height -= (lbx.m_iBorderWidth * 2);

            // Auto-sized boxes skip the scroll bar deduction entirely. Otherwise the matching
            // scroll bar objects must exist whenever their visibility mode is selected.
            if (!lbx.m_bAutoSize && !bAllowScrollbarSpace)
            {
                if (lbx.m_scrollBarVisibility == Arction.Wpf.SemibindableCharting.Views.LegendBoxBase.LegendBoxScrollBarVisibility.Both ||
                lbx.m_scrollBarVisibility == Arction.Wpf.SemibindableCharting.Views.LegendBoxBase.LegendBoxScrollBarVisibility.Horizontal)
                {
                    // A horizontal bar takes its height plus a border on both sides. For example,
                    // 16 px + 2×1 px turns a 96 px height into 78 px.
                    res.Height -= (lbx.m_horizontalScrollBar.m_size.Height + 2f * lbx.m_horizontalScrollBar.m_border.m_fWidth);
                }

                if (lbx.m_scrollBarVisibility == Arction.Wpf.SemibindableCharting.Views.LegendBoxBase.LegendBoxScrollBarVisibility.Both ||
                    lbx.m_scrollBarVisibility == Arction.Wpf.SemibindableCharting.Views.LegendBoxBase.LegendBoxScrollBarVisibility.Vertical)
                {
                    res.Width -= (lbx.m_verticalScrollBar.m_size.Width + 2f * lbx.m_verticalScrollBar.m_border.m_fWidth);
                }

            }

            // A viewport that starts left of or above zero is cut to its non-negative part, with
            // the size floored at zero. X=-3, W=193 becomes X=0, W=190.
            if (res.X < 0)
            {
                res.Width -= -res.X;
                if (res.Width < 0)
                    res.Width = 0;
                res.X = 0;
            }
            if (res.Y < 0)
            {
                res.Height -= -res.Y;
                if (res.Height < 0)
                    res.Height = 0;
                res.Y = 0;
            }

            return res;
        }

        #endregion

    }
}
