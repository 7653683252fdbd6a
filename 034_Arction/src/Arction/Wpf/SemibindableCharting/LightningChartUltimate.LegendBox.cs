/*
 * Renders one XY legend box and its entries. First it computes the layout, shifts the position by
 * the offset when the box is undocked, and draws the frame. It then builds two lists that advance
 * together: display items, which are category titles and series entries, and the series or
 * intensity-layer objects those entries belong to. The contents of both lists depend on the
 * categorization mode. A grid of cells is then walked row-first or column-first, and each object
 * is dispatched to a formatter by its type. Cell text goes into a batch list, which is drawn in
 * one call under the legend's clipping rectangle, after which the earlier clip is restored.
 */
namespace Arction.Wpf.SemibindableCharting
{
    using Arction.Wpf.SemibindableCharting.Axes;
    using Arction.Wpf.SemibindableCharting.Legends;
    using Arction.Wpf.SemibindableCharting.SeriesXY;
    using Arction.Wpf.SemibindableCharting.Titles;
    using Arction.Wpf.SemibindableCharting.Views.ViewXY;
    using Arction.RenderingDefinitions;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    public sealed partial class LightningChartUltimate
    {
        /// <summary>
        /// Draws the legend box stored at legendBoxIndex in m_viewXY.m_listLegendBoxes. The same
        /// index also filters series by their m_iLegendBoxIndex, so a series assigned to another
        /// box is left out of the title and membership checks below.
        /// </summary>
        private void LegendBoxRender(int legendBoxIndex)
        {
            // Get LegendBox and check legendbox visibility.
            LegendBoxXY legendBoxInfo = this.m_viewXY.m_listLegendBoxes[legendBoxIndex];
            // A hidden box returns before its layout is computed, so m_boxCalc keeps whatever
            // values it had from an earlier call.
            if (!legendBoxInfo.m_bVisible) return;
            
            // Compute legend box layout.
            this.LegendBox_Layout_Compute(legendBoxInfo);
            // m_boxCalc is only valid after LegendBox_Layout_Compute has run, so position, size,
            // rows, columns and cell sizes must all be read after that call.
            int x = legendBoxInfo.m_boxCalc.x;
            int y = legendBoxInfo.m_boxCalc.y;
            // The offset applies only to undocked boxes and only when it is set. For example, with
            // a computed x of 100 and an offset X of -20, the box is drawn at x 80. A docked box
            // ignores its offset.
            if (!legendBoxInfo.m_bDocked && legendBoxInfo.m_offset != null)
            {
                x += legendBoxInfo.m_offset.X;
                y += legendBoxInfo.m_offset.Y;
            }
            // Distance from the box edge to the first cell, for example border 2 plus inner margin
            // 5 gives 7. The same margin goes to the frame renderer and to every cell position
            // calculation, so both stay aligned.
            int margin = legendBoxInfo.m_iBorderWidth + legendBoxInfo.m_boxCalc.m_iInnerMargin;

            // Render LegendBox.
            this.LegendBox_Render_Box(legendBoxInfo, x, y, legendBoxInfo.m_boxCalc.w, legendBoxInfo.m_boxCalc.h, margin, true);

            // Render items.
            if ((legendBoxInfo.m_boxCalc.m_listSeries != null && legendBoxInfo.m_boxCalc.m_listSeries.Count > 0) ||
                (legendBoxInfo.m_boxCalc.m_listIntSeries != null && legendBoxInfo.m_boxCalc.m_listIntSeries.Count > 0))
            {
                
                // Determine whether there are series assigned to this legend box.
                // This information is required for Automatic banding, this code detects whether all series belongs to color bands.
                bool bColorBandsOnly = true;
                // The flag starts true and stays true when m_listSeries is null or every listed
                // series is an intensity series or belongs to another box. Only the column-first
                // branch passes it on to the position calculation.
                if (legendBoxInfo.m_boxCalc.m_listSeries != null)
                {
                    foreach (SeriesBaseXY seriesTmp in legendBoxInfo.m_boxCalc.m_listSeries)
                    {
                        // Intensity series are skipped, so they never clear the flag even when
                        // shown in this box.
                        if (seriesTmp is IntensitySeriesBase) continue;

                        // Both conditions are required: a series that is shown in the legend but
                        // assigned to a different box index leaves the flag set.
                        if (seriesTmp.m_bShowInLegendBox && seriesTmp.m_iLegendBoxIndex == legendBoxIndex)
                        {
                            bColorBandsOnly = false;
                            break;
                        }
                    }
                }

                // Collect the legend items and the objects they belong to.
                List<LegendBoxItem> listItems = new List<LegendBoxItem>();
                // Holds one object per non-title item, in item order. Category titles added in
                // YAxes mode get no entry here, so this list can be shorter than listItems, and
                // the two indices below account for that gap.
                List<object> listObjects = new List<object>();
                // Shared out target for every TryGetLegendBoxText call. It holds only the text
                // from the most recent call.
                string legendText = "";
                // There are three modes. SeriesType hands collection to a helper, YAxes groups
                // entries under axis titles, and any other value lists the series flat without
                // titles.
                if (legendBoxInfo.m_enumCategorization == LegendBoxCategorization.SeriesType)
                {
                    // The helper fills both lists itself. m_boxCalc is passed by ref so the helper
                    // can update it in place.
                    this.LegendBox_CollectSeriesTypeItems(ref legendBoxInfo.m_boxCalc, listItems, listObjects, legendBoxIndex);
                }
                else if (legendBoxInfo.m_enumCategorization == LegendBoxCategorization.YAxes)
                {
                    // Counts each axis's position in m_listYAxes, so it can be compared with each
                    // series' m_iAssignYAxisIndex.
                    int axisIndex = 0;
                    IList<AxisY> yAxes = this.m_viewXY.m_listYAxes;
                    // A null axis list is treated as empty. The loop then adds nothing, and only
                    // the intensity layers below can produce items.
                    if (yAxes == null)
                    {
                        yAxes = new AxisY[0];
                    }
                    // For each axis, a title item is added first, then that axis's series entries,
                    // so titles precede their groups in grid order.
                    foreach (AxisY axisY in yAxes)
                    {
                        // Axis title as category text, when a series of this axis is shown in this legend box.
                        if (legendBoxInfo.m_boxCalc.m_listSeries != null)
                        foreach (SeriesBaseXY series in legendBoxInfo.m_boxCalc.m_listSeries)
                        {
                            // The title is added on the first series of this box that is assigned
                            // to the axis and shown in the legend. The break limits each axis to
                            // at most one title item. An axis with no such series gets no title.
                            if (axisIndex == series.m_iAssignYAxisIndex && series.m_bShowInLegendBox && series.m_iLegendBoxIndex == legendBoxIndex)
                            {
                                // isText true marks this as a category title. The rectangle is
                                // empty because positions are computed per cell at render time,
                                // and no object is added alongside it.
                                listItems.Add(new LegendBoxItem(axisY.m_title.m_strTitleText, RectangleF.Empty, true));
                                break;
                            }
                        }

                        // Entries come from GetSeriesOfAxisY rather than from
                        // m_boxCalc.m_listSeries, so they are filtered again by box index and axis
                        // index here. Inclusion depends on TryGetLegendBoxText instead of
                        // m_bShowInLegendBox, which the title test above uses.
                        IList<SeriesBaseXY> axisSeries = this.m_viewXY.GetSeriesOfAxisY(axisY);
                        foreach (SeriesBaseXY series in axisSeries)
                        {
                            if (series.TryGetLegendBoxText(out legendText) && series.m_iLegendBoxIndex == legendBoxIndex && series.m_iAssignYAxisIndex == axisIndex)
                            {
                                listItems.Add(new LegendBoxItem(legendText, RectangleF.Empty, false));
                                listObjects.Add(series);
                            }
                        }
                        axisIndex++;
                    }

                    // After all axis groups, each intensity layer flagged with
                    // m_bShowTextInLegendBox is appended with its title text and no category
                    // title. The only filter applied is that flag.
                    foreach (PersistentSeriesRenderingLayerBase layer in this.m_viewXY.m_listPersistentLayers)
                    {
                        if (layer is PersistentSeriesRenderingIntensityLayer)
                        {
                            // The is-check just above guarantees this cast is non-null.
                            PersistentSeriesRenderingIntensityLayer intensityLayer = layer as PersistentSeriesRenderingIntensityLayer;
                            if (intensityLayer.m_bShowTextInLegendBox)
                            {
                                listItems.Add(new LegendBoxItem(intensityLayer.m_titleItem.m_strTitleText, RectangleF.Empty, false));
                                listObjects.Add(layer);
                            }
                        }
                    }
                }
                else
                {
                    // Flat mode adds no title items, so listItems and listObjects stay the same
                    // length and both indices move in step. A null m_listSeries adds nothing.
                    if (legendBoxInfo.m_boxCalc.m_listSeries != null)
                    foreach (SeriesBaseXY series in legendBoxInfo.m_boxCalc.m_listSeries)
                    {
                        if (series.TryGetLegendBoxText(out legendText))
                        {
                            listItems.Add(new LegendBoxItem(legendText, RectangleF.Empty, false));
                            listObjects.Add(series);
                        }
                    }

                    // Same layer pass as in YAxes mode, appended after the series entries.
                    foreach (PersistentSeriesRenderingLayerBase layer in this.m_viewXY.m_listPersistentLayers)
                    {
                        if (layer is PersistentSeriesRenderingIntensityLayer)
                        {
                            PersistentSeriesRenderingIntensityLayer intensityLayer = layer as PersistentSeriesRenderingIntensityLayer;
                            if (intensityLayer.m_bShowTextInLegendBox)
                            {
                                listItems.Add(new LegendBoxItem(intensityLayer.m_titleItem.m_strTitleText, RectangleF.Empty, false));
                                listObjects.Add(layer);
                            }
                        }
                    }
                }

                // idxItem walks listItems while idxSeries walks listObjects. For example, with
                // items [AxisTitle, S1, S2] and objects [S1, S2], the title cell advances only
                // idxItem (0 to 1), and the S1 cell then reads listObjects[0] and advances both.
                int idxItem = 0, idxSeries = 0;
                // bIntensitySeries is true when this box has any intensity series. bIntensityScale
                // additionally requires the box's intensity scale to be visible.
                bool bIntensitySeries = legendBoxInfo.m_boxCalc.m_listIntSeries != null && legendBoxInfo.m_boxCalc.m_listIntSeries.Count > 0;
                bool bIntensityScale = bIntensitySeries && legendBoxInfo.m_legendBoxIntensityScale.m_bVisible;
                // Vertical and HorizontalRowSpan fill the grid row by row, and every other layout
                // value takes the column-by-column branch below.
                if (legendBoxInfo.m_layout == LegendBoxLayout.Vertical || legendBoxInfo.m_layout == LegendBoxLayout.HorizontalRowSpan)
                {
                    // Scroll bar values are truncated to int and default to 0 when a bar is
                    // absent. They are subtracted from cell positions to scroll the content.
                    int hozVal = legendBoxInfo.m_horizontalScrollBar != null ? (int)legendBoxInfo.m_horizontalScrollBar.Value : 0;
                    int verVal = legendBoxInfo.m_verticalScrollBar != null ? (int)legendBoxInfo.m_verticalScrollBar.Value : 0;

                    //Clipping list dynamic draw calls to legend item rectangle
                    List<BatchTextDrawItem> dynLegendTextList = new List<BatchTextDrawItem>();

                    // Render items row by row.
                    for (int y2 = 0; y2 < legendBoxInfo.m_boxCalc.m_rows; y2++)
                    {
                        // The inner loop over columns fills each row left to right before moving
                        // down.
                        for (int x2 = 0; x2 < legendBoxInfo.m_boxCalc.m_columns; x2++)
                        {
                            // The break exits only the column loop, so each remaining row breaks
                            // at once and its cells stay empty. Because it also stops when
                            // listObjects is exhausted, a title item left after the last object is
                            // not rendered.
                            if (idxItem >= listItems.Count || idxSeries >= listObjects.Count)
                            {
                                break;
                            }

                            // In this branch the title renderer reports through an out value
                            // whether idxSeries should advance.
                            bool bMoveToGotoNextSeries;
                            // Only the isText flag is checked here. The column-first branch also
                            // requires non-empty text before drawing a title.
                            if (listItems[idxItem].isText)
                            {
                                LegendBoxRenderTitleText(
                                    legendBoxInfo,
                                    x,
                                    y,
                                    x2,
                                    y2,
                                    legendBoxInfo.m_boxCalc.m_cellHorz,
                                    legendBoxInfo.m_boxCalc.m_cellVert,
                                    hozVal,
                                    verVal,
                                    margin,
                                    legendBoxInfo.m_boxCalc.m_categoryTextStyle,
                                    legendBoxInfo.m_colorCategory,
                                    listItems,
                                    idxItem,
                                    out bMoveToGotoNextSeries,
                                    dynLegendTextList);
                            }
                            else
                            {
                                // Every series cell consumes exactly one object, so idxSeries
                                // advances after this cell.
                                bMoveToGotoNextSeries = true;

                                // Properties common to all series.
                                object o = listObjects[idxSeries];
                                // The box-wide series title color is the default. It is replaced
                                // per object only when m_bUseSeriesTitlesColors is set.
                                Color colorTitleText = legendBoxInfo.m_colorSeriesTitle;
                                if (legendBoxInfo.m_bUseSeriesTitlesColors)
                                {
                                    if (o is SeriesBaseXY)
                                    {
                                        colorTitleText = (o as SeriesBaseXY).GetSeriesTitleColor();
                                    }
                                    else if (o is PersistentSeriesRenderingIntensityLayer)
                                    {
                                        // Intensity layers take their color from their title item
                                        // rather than from a series method.
                                        colorTitleText = (o as PersistentSeriesRenderingIntensityLayer).m_titleItem.m_color;
                                    }
                                }


                                // Compute values for different positioning alternatives.
                                int tx;
                                int ty;
                                int tw;
                                int th;
                                int iRow;
                                int iCol;
                                int titleColCx, titleColCy;
                                // Fills the cell's text position and size (tx, ty, tw, th), its
                                // row and column, and the title column point.
                                // m_dataBlockColorBands is passed by ref and can be updated by
                                // this call. Row and column are passed as y2 and x2, in that
                                // order.
                                this.Series_GetLegendBoxCalcPositions_Vert(
                                    legendBoxInfo,
                                    x,
                                    y,
                                    margin,
                                    hozVal,
                                    verVal,
                                    y2,
                                    x2,
                                    legendBoxInfo.m_boxCalc.m_cellVert,
                                    legendBoxInfo.m_boxCalc.m_cellHorz,
                                    legendBoxInfo.m_boxCalc.m_legPaddingHorz,
                                    bIntensityScale,
                                    bIntensitySeries,
                                    out tx,
                                    out ty,
                                    out tw,
                                    out th,
                                    out iRow,
                                    out iCol,
                                    out titleColCx,
                                    out titleColCy,
                                    ref legendBoxInfo.m_boxCalc.m_dataBlockColorBands);
                                                                
                                // Grid and mesh series are routed to the intensity formatter,
                                // which positions from titleColCx/titleColCy rather than tx/ty.
                                if (o is IntensityGridSeries || o is IntensityMeshSeries)
                                {
                                    IntensitySeriesBase intSeries = o as IntensitySeriesBase;
                                    this.FormatIntensitySeriesLegendBoxItem(
                                        titleColCx,
                                        titleColCy,
                                        tw,
                                        th,
                                        intSeries,
                                        legendBoxInfo.m_boxCalc.m_textStyle,
                                        intSeries.m_bVisible,
                                        intSeries.m_bShowInLegendBox,
                                        intSeries.m_contourLineStyle.m_fWidth,
                                        intSeries.m_toneColor,
                                        IntensityMeshSeries.GetSurfaceMeshFillStyle(intSeries),
                                        intSeries.m_title,
                                        intSeries.m_palette,
                                        intSeries.m_strLegendBoxValuesFormat,
                                        intSeries.m_strUnitsText,
                                        4,
                                        legendBoxInfo.m_boxCalc.m_iAmountToBandShold,
                                        ref legendBoxInfo.m_boxCalc.m_dataBlockColorBands,
                                        ref legendBoxInfo.m_boxCalc.m_smartTextPositioning,
                                        ref legendBoxInfo.m_boxCalc.m_fill,
                                        listItems,
                                        dynLegendTextList,
                                        legendBoxInfo);
                                }
                                else if (o is PersistentSeriesRenderingIntensityLayer)
                                {
                                    PersistentSeriesRenderingIntensityLayer intSeries = o as PersistentSeriesRenderingIntensityLayer;
                                    // A layer is formatted as if always visible (constant true),
                                    // with a contour width of 0. Whether the text shows follows
                                    // m_bShowTextInLegendBox.
                                    this.FormatIntensitySeriesLegendBoxItem(
                                        titleColCx,
                                        titleColCy,
                                        tw,
                                        th,
                                        intSeries,
                                        legendBoxInfo.m_boxCalc.m_textStyle,
                                        true,
                                        intSeries.m_bShowTextInLegendBox,
                                        0d,
                                        Color.White,//Contour is not used now for intensity series layer
                                        SurfaceFillStyle.PalettedByY,//Contour is not used now for intensity series layer
                                        intSeries.m_titleItem.m_text,
                                        intSeries.m_palette,
                                        intSeries.m_strLegendBoxValuesFormat,
                                        intSeries.m_strUnitsText,
                                        4,
                                        legendBoxInfo.m_boxCalc.m_iAmountToBandShold,
                                        ref legendBoxInfo.m_boxCalc.m_dataBlockColorBands,
                                        ref legendBoxInfo.m_boxCalc.m_smartTextPositioning,
                                        ref legendBoxInfo.m_boxCalc.m_fill,
                                        listItems,
                                        dynLegendTextList,
                                        legendBoxInfo);
                                }
                                else
                                {
                                    // Any other object goes to the series formatter as
                                    // SeriesBaseXY, together with its cell position, row and
                                    // column, and the checkbox setting. The batch list is passed
                                    // by ref.
                                    this.FormatSeriesLegendBoxItem(
                                        legendBoxInfo,
                                        o as SeriesBaseXY,
                                        listItems[idxItem].m_strText,
                                        colorTitleText,
                                        legendBoxInfo.m_boxCalc.m_textStyle,
                                        tw,
                                        th,
                                        legendBoxInfo.m_varLegendItems,
                                        iRow,
                                        iCol,
                                        legendBoxInfo.m_axisLegendMarkers,
                                        legendBoxInfo.m_axisLegendSize,
                                        tx,
                                        ty,
                                        legendBoxInfo.m_bShowCheckboxes,
                                        ref dynLegendTextList);
                                }
                            }


                            // idxSeries advances only for cells that consumed an object, which
                            // keeps listObjects aligned with the non-title items.
                            if (bMoveToGotoNextSeries)
                            {
                                idxSeries++;
                            }

                            // idxItem advances for every visited cell, so each item occupies
                            // exactly one cell.
                            idxItem++;

                        }
                    }

                    // compute main clip here
                    RectangleF lrClip = LegendBox_Rendering_ClippingRectangle(legendBoxInfo, true);
                    // When the clip rectangle has no area, the collected batch is not drawn at
                    // all.
                    if (lrClip.Height > 0f && lrClip.Width > 0f)
                    {
                        // save previous chart clipping
                        RectangleF previousChartClip = this.m_renderingEngine.GetClippingRectangle();

                        // set new clip
                        this.m_renderingEngine.SetClippingRectangle(lrClip);

                        // draw the batch of legend text
                        this.m_renderingEngine.RenderBatchTextDrawItems(dynLegendTextList);

                        // restore previous chart clipping
                        this.m_renderingEngine.SetClippingRectangle(previousChartClip);
                    }
                    // The batch list is freed whether or not it was drawn.
                    dynLegendTextList.Free();
                }
                else
                {
                    // Column-first branch for every layout other than Vertical and
                    // HorizontalRowSpan. The scroll offsets are derived the same way as above.
                    int hozVal = legendBoxInfo.m_horizontalScrollBar != null ? (int)legendBoxInfo.m_horizontalScrollBar.Value : 0;
                    int verVal = legendBoxInfo.m_verticalScrollBar != null ? (int)legendBoxInfo.m_verticalScrollBar.Value : 0;

                    //Clipping list dynamic draw calls to legend item rectangle
                    List<BatchTextDrawItem> dynLegendTextList = new List<BatchTextDrawItem>();

                    // Render items column by column.
                    for (int x2 = 0; x2 < legendBoxInfo.m_boxCalc.m_columns; x2++)                    
                    {
                        // The inner loop over rows fills each column top to bottom before moving
                        // right.
                        for (int y2 = 0; y2 < legendBoxInfo.m_boxCalc.m_rows; y2++)
                        {
                            // Same exhaustion check as the row-first branch. The break leaves the
                            // rest of this column empty, and each later column breaks at once.
                            if (idxItem >= listItems.Count || idxSeries >= listObjects.Count) 
                                break;

                            bool bMoveToGotoNextSeries;                            
                            // Non-empty category titles are drawn inline here rather than through
                            // LegendBoxRenderTitleText.
                            if (listItems[idxItem].m_strText != null && listItems[idxItem].m_strText.Length > 0 && listItems[idxItem].isText)
                            {
                                // A title uses its cell but consumes no object.
                                bMoveToGotoNextSeries = false;
                                string sItemText = listItems[idxItem].m_strText;
                                // Cell origin is the box position plus the margin plus the cell
                                // index times the cell size, minus the scroll value. For example,
                                // x 80, margin 7, column 2, cell width 60 and scroll 10 give 80 +
                                // 7 + 120 - 10 = 197.
                                int xItemText = x + margin + x2 * legendBoxInfo.m_boxCalc.m_cellHorz - hozVal;
                                int yItemText = y + margin + y2 * legendBoxInfo.m_boxCalc.m_cellVert - verVal;
                                // The text is measured with the category style. The rectangle
                                // starts at the cell origin and takes the measured size.
                                Rectangle stringDims = TextSize(sItemText, legendBoxInfo.m_boxCalc.m_categoryTextStyle);
                                RectangleF rTextPos = new RectangleF(xItemText, yItemText, stringDims.Width, stringDims.Height);

                                // Text is queued only when this check returns true. Because
                                // rTextPos is passed by ref, the check can narrow the rectangle to
                                // the visible part.
                                if (_LegendBox_IsRenderingClipped_Optimising(legendBoxInfo, ref rTextPos, false))
                                {
                                    // truncate legend text
                                    if (rTextPos.Width < stringDims.Width)
                                    {
                                        // When the visible width is less than the measured width,
                                        // the string is shortened in place to fit rTextPos.
                                        Clip_Auto_CalcString(ref sItemText, legendBoxInfo.m_boxCalc.m_categoryTextStyle, TextSize, ref rTextPos);
                                    }

                                    // legend text batch draw
                                    BatchTextDrawItem mTextBatchItem = new BatchTextDrawItem(                                        
                                        legendBoxInfo,
                                        null,
                                        sItemText,
                                        new Arction.RenderingDefinitions.PointFloat(xItemText, yItemText),
                                        legendBoxInfo.m_boxCalc.m_categoryTextStyle,
                                        legendBoxInfo.m_colorCategory,
                                        Arction.RenderingDefinitions.Alignment.TopLeft,
                                        Arction.RenderingDefinitions.Alignment.TopLeft,
                                        0.0,                                        
                                        ref listItems[idxItem].m_smartPositioning);

                                    // The full measured size from before truncation is stored on
                                    // the batch item, not the narrowed rectangle.
                                    mTextBatchItem.m_rectFTextMeasured = (RectangleF)stringDims;

                                    // legend text height is optimized with main clipping rect
                                    dynLegendTextList.Add(mTextBatchItem);
                                }
                            }
                            else if (listItems[idxItem].isText)
                            {
                                // An empty category title takes its cell, draws nothing and
                                // consumes no listObjects entry.
                                bMoveToGotoNextSeries = false;
                            }
                            else
                            {
                                // Items are series.
                                object o = listObjects[idxSeries];
                                // A series cell consumes one object, exactly as in the row-first
                                // branch.
                                bMoveToGotoNextSeries = true;
                                Color colorTitleText = legendBoxInfo.m_colorSeriesTitle;
                                if (legendBoxInfo.m_bUseSeriesTitlesColors)
                                {
                                    // NOTE: Currently only SeriesBaseXY instances are supported.
                                    if (o is SeriesBaseXY)
                                    {
                                        colorTitleText = (o as SeriesBaseXY).GetSeriesTitleColor();
                                    }
                                }

                                // Compute values for different positioning alternatives.
                                int tx2, ty2, tw2, th2;
                                int iRow, iCol;
                                int titleColCx, titleColCy;
                                // The horizontal variant receives bColorBandsOnly where the
                                // vertical call passed bIntensitySeries. Otherwise it gets the
                                // same cell inputs and returns the same set of positions.
                                this.Series_GetLegendBoxCalcPositions_Horz(
                                    legendBoxInfo,
                                    x,
                                    y,
                                    margin,
                                    hozVal,
                                    verVal,
                                    y2,
                                    x2,
                                    legendBoxInfo.m_boxCalc.m_cellVert,
                                    legendBoxInfo.m_boxCalc.m_cellHorz,
                                    legendBoxInfo.m_boxCalc.m_legPaddingHorz,
                                    bIntensityScale,
                                    bColorBandsOnly,
                                    out tx2,
                                    out ty2,
                                    out tw2,
                                    out th2,
                                    out iRow,
                                    out iCol,
                                    out titleColCx,
                                    out titleColCy,
                                    ref legendBoxInfo.m_boxCalc.m_dataBlockColorBands);

                                if (o is IntensityGridSeries || o is IntensityMeshSeries)
                                {
                                    IntensitySeriesBase intSeries = o as IntensitySeriesBase;
                                    // In this layout, grid and mesh series go to the surface
                                    // formatter. That formatter also receives the marker alignment
                                    // and a false flag, and no values format string is passed.
                                    this.FormatSurfaceLegendBoxItem(
                                        titleColCx,
                                        titleColCy,
                                        intSeries,
                                        legendBoxInfo.m_boxCalc.m_textStyle,
                                        legendBoxInfo.m_boxCalc.m_markerPosAlignment,
                                        false,
                                        tw2,
                                        th2,
                                        intSeries.m_bVisible,
                                        intSeries.m_bShowInLegendBox,
                                        intSeries.m_contourLineStyle.m_fWidth,
                                        intSeries.m_toneColor,
                                        IntensityMeshSeries.GetSurfaceMeshFillStyle(intSeries),
                                        intSeries.m_title,
                                        intSeries.m_palette,
                                        intSeries.m_strUnitsText,
                                        4,
                                        legendBoxInfo.m_boxCalc.m_iAmountToBandShold,
                                        ref legendBoxInfo.m_boxCalc.m_dataBlockColorBands,
                                        ref legendBoxInfo.m_boxCalc.m_smartTextPositioning,
                                        ref legendBoxInfo.m_boxCalc.m_fill,
                                        listItems,
                                        dynLegendTextList,
                                        legendBoxInfo);
                                }
                                else if (o is PersistentSeriesRenderingIntensityLayer)
                                {
                                    PersistentSeriesRenderingIntensityLayer intSeries = o as PersistentSeriesRenderingIntensityLayer;
                                    // Layer arguments mirror the row-first branch: it is treated
                                    // as visible, with contour width 0, and text display follows
                                    // m_bShowTextInLegendBox.
                                    this.FormatSurfaceLegendBoxItem(
                                        titleColCx,
                                        titleColCy,
                                        intSeries,
                                        legendBoxInfo.m_boxCalc.m_textStyle,
                                        legendBoxInfo.m_boxCalc.m_markerPosAlignment,
                                        false,
                                        tw2,
                                        th2,
                                        true,
                                        intSeries.m_bShowTextInLegendBox,
                                        0d,
                                        Color.White,//Contour is not used now for intensity series layer
                                        SurfaceFillStyle.PalettedByY,//Contour is not used now for intensity series layer
                                        intSeries.m_titleItem.m_text,
                                        intSeries.m_palette,
                                        intSeries.m_strUnitsText,
                                        4,
                                        legendBoxInfo.m_boxCalc.m_iAmountToBandShold,
                                        ref legendBoxInfo.m_boxCalc.m_dataBlockColorBands,
                                        ref legendBoxInfo.m_boxCalc.m_smartTextPositioning,
                                        ref legendBoxInfo.m_boxCalc.m_fill,
                                        listItems,
                                        dynLegendTextList,
                                        legendBoxInfo);
                                }
                                else
                                {
                                    // Same series formatter as the row-first branch, fed with the
                                    // horizontal cell position.
                                    this.FormatSeriesLegendBoxItem(
                                        legendBoxInfo,
                                        o as SeriesBaseXY,
                                        listItems[idxItem].m_strText,
                                        colorTitleText,
                                        legendBoxInfo.m_boxCalc.m_textStyle,
                                        tw2,
                                        th2,
                                        legendBoxInfo.m_varLegendItems,
                                        iRow,
                                        iCol,
                                        legendBoxInfo.m_axisLegendMarkers,
                                        legendBoxInfo.m_axisLegendSize,
                                        tx2,
                                        ty2,
                                        legendBoxInfo.m_bShowCheckboxes,
                                        ref dynLegendTextList);
                                }
                            }

                            // Move to the next series only when the item was a series.
                            if (bMoveToGotoNextSeries)
                            {
                                idxSeries++;
                            }
                            // idxItem also advances for empty title cells, so such a title still
                            // occupies a cell in the grid.
                            idxItem++;
                        } // end of cell row
                    } // end of cell column



                    // compute main clip here
                    RectangleF lrClip = LegendBox_Rendering_ClippingRectangle(legendBoxInfo, true);
                    // The same clip-guarded batch draw as the row-first branch: it is skipped
                    // entirely when the legend clip has no area.
                    if (lrClip.Height > 0f && lrClip.Width > 0f)
                    {
                        // save previous chart clipping
                        RectangleF previousChartClip = this.m_renderingEngine.GetClippingRectangle();

                        // set new clip
                        this.m_renderingEngine.SetClippingRectangle(lrClip);

                        // draw the batch of legend text
                        this.m_renderingEngine.RenderBatchTextDrawItems(dynLegendTextList);

                        // restore previous chart clipping
                        this.m_renderingEngine.SetClippingRectangle(previousChartClip);
                    }
                    // Freed whether or not the batch was drawn, matching the row-first branch.
                    dynLegendTextList.Free();
                }
            }
        }
    }
}
