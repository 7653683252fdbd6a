using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Series3D;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewXY;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate : UserControl, IChartNode
    {
#if LEGEND_ORGANIZER // the other build's XY legend box drawing, on its layout record m_organizer; this build draws them with RenderLegendBoxXY (layout record A.YD)
        /// <summary>
        /// Draws one XY legend box: its frame, then titles and link objects gathered by
        /// categorization, laid out in grid cells. All queued text is drawn in one batch clipped to
        /// the box.
        /// </summary>
        private void RenderLegendBox(int legendBoxIndex)
        {
            LegendBoxXY legendBoxXY = m_viewXY.m_listLegendBoxes[legendBoxIndex];
            if (!legendBoxXY.m_bVisible) return;

            // Layout must run first; the organizer fields read below come from it.
            LayoutLegendBox(legendBoxXY);
            int legendBoxEnclosingRectangleMatrixLeftTopX = legendBoxXY.m_organizer.m_iEnclosingRectangleMatrixLeftTopX;
            int legendBoxEnclosingRectangleMatrixLeftTopY = legendBoxXY.m_organizer.m_iEnclosingRectangleMatrixLeftTopY;
            // The user offset applies only when the box is not positioned relative to the axis
            // plot.
            if (!legendBoxXY.m_bPositionRelativeToAxisPlot && legendBoxXY.m_offset != null)
            {
                legendBoxEnclosingRectangleMatrixLeftTopX += legendBoxXY.m_offset.X;
                legendBoxEnclosingRectangleMatrixLeftTopY += legendBoxXY.m_offset.Y;
            }
            // This is the inset from the box edge to the cells. Example: border 1, margin 4 gives
            // cells starting 5 px inside.
            int outerBorderWidth = legendBoxXY.m_iBorderWidth + legendBoxXY.m_organizer.m_iMarginDimension1;
            RenderLegendBoxFrame(legendBoxXY, legendBoxEnclosingRectangleMatrixLeftTopX, legendBoxEnclosingRectangleMatrixLeftTopY, legendBoxXY.m_organizer.m_iEnclosingRectangleMatrixWidth, legendBoxXY.m_organizer.m_iEnclosingRectangleMatrixHeight, outerBorderWidth, true);

            //Get text-rendering data from legend box.
            if ((legendBoxXY.m_organizer.m_listVisualisations != null && legendBoxXY.m_organizer.m_listVisualisations.Count > 0)
              || (legendBoxXY.m_organizer.m_listIntensityScales != null && legendBoxXY.m_organizer.m_listIntensityScales.Count > 0))
            {
                //Generate specific string list.
                bool bAssignsColorsDirectlyToTitlesText = true;
                // Stays true unless a non-intensity series is shown in this box. Only the vertical
                // layout reads this flag.
                if (legendBoxXY.m_organizer.m_listVisualisations != null)
                {
                    foreach (SeriesBaseXY series in legendBoxXY.m_organizer.m_listVisualisations)
                    {
                        if (!(series is IntensitySeriesBase))
                        {
                            if (series.m_bShowInLegendBox && series.m_iLegendBoxIndex == legendBoxIndex)
                            {
                                bAssignsColorsDirectlyToTitlesText = false;
                                break;
                            }
                        }
                    }
                }
                // titles and linkObjects are parallel lists but not the same length. Category
                // headings are in titles only, so the draw loops advance ixTitle on every cell and
                // ixLinkObject only when a cell consumed a link object (isChecked).
                List<TitleItem> titles = new List<TitleItem>();
                List<object> linkObjects = new List<object>();

                string strSeriesTitle = "";
                if (legendBoxXY.m_enumCategorization == LegendBoxCategorization.SeriesType)
                {
                    AddSingleCategoryTypeTitlesToAxisTitles(ref legendBoxXY.m_organizer, titles, linkObjects, legendBoxIndex);
                }
                else if (legendBoxXY.m_enumCategorization == LegendBoxCategorization.YAxes)
                {
                    //Add series that use Y-axes assignments and thus are not visualized in a different color.
                    int ixYAxis = 0;
                    if (m_viewXY.m_listYAxes != null)
                    {
                        foreach (AxisY axis in m_viewXY.m_listYAxes)
                        {
                            foreach (SeriesBaseXY series in legendBoxXY.m_organizer.m_listVisualisations)
                            {
                                // One heading per Y axis, added at the first organizer series on
                                // that axis shown in this box; the break prevents duplicate
                                // headings.
                                if (ixYAxis == series.m_iAssignYAxisIndex)
                                {
                                    if (series.m_bShowInLegendBox && series.m_iLegendBoxIndex == legendBoxIndex)
                                    {
                                        TitleItem axisTitle = new TitleItem(axis.m_title.m_strTitleText, RectangleF.Empty, true);
                                        titles.Add(axisTitle);
                                        break;
                                    }
                                }
                            }
                            foreach (SeriesBaseXY series in m_viewXY.GetSeriesOfAxisY(axis))
                            {
                                if (series.GetTitle(out strSeriesTitle))
                                {
                                    if (series.m_iLegendBoxIndex == legendBoxIndex && series.m_iAssignYAxisIndex == ixYAxis)
                                    {
                                        titles.Add(new TitleItem(strSeriesTitle, RectangleF.Empty, false));
                                        linkObjects.Add(series);
                                    }
                                }
                            }
                            // ixYAxis is the axis's position in m_listYAxes, compared against each
                            // series' m_iAssignYAxisIndex.
                            ixYAxis++;
                        }
                    }

                    // Intensity layers come after all axis groups. Any layer with
                    // m_bShowTextInLegendBox is listed here, without a legend box index check.
                    foreach (PersistentSeriesRenderingLayerBase persistWorkParams in m_viewXY.m_listSeriesRenderingPersistent)
                    {
                        if (persistWorkParams is PersistentSeriesRenderingIntensityLayer)
                        {
                            // Show titles.
                            PersistentSeriesRenderingIntensityLayer intensityLayer = persistWorkParams as PersistentSeriesRenderingIntensityLayer;
                            if (intensityLayer.m_bShowTextInLegendBox)
                            {
                                titles.Add(new TitleItem(intensityLayer.m_titleItem.m_strTitleText, RectangleF.Empty, false));
                                linkObjects.Add(persistWorkParams);
                            }
                        }
                    }
                }
                else
                {
                    // No headings in this categorization: every organizer series whose GetTitle
                    // succeeds gets an entry.
                    if (legendBoxXY.m_organizer.m_listVisualisations != null)
                    foreach (SeriesBaseXY series in legendBoxXY.m_organizer.m_listVisualisations)
                    {
                        if (series.GetTitle(out strSeriesTitle))
                        {
                            titles.Add(new TitleItem(strSeriesTitle, RectangleF.Empty, false));
                            linkObjects.Add(series);
                        }
                    }

                    foreach (PersistentSeriesRenderingLayerBase persistWorkParams in m_viewXY.m_listSeriesRenderingPersistent)
                    {
                        if (persistWorkParams is PersistentSeriesRenderingIntensityLayer)
                        {
                            // Show titles.
                            PersistentSeriesRenderingIntensityLayer intensityLayer = persistWorkParams as PersistentSeriesRenderingIntensityLayer;
                            if (intensityLayer.m_bShowTextInLegendBox)
                            {
                                titles.Add(new TitleItem(intensityLayer.m_titleItem.m_strTitleText, RectangleF.Empty, false));
                                linkObjects.Add(persistWorkParams);
                            }
                        }
                    }
                }


                //Draw
                {
                    int ixTitle = 0;
                    int ixLinkObject = 0; //Index to either All Series, or Y-Axes.
                    bool intensityScale = (legendBoxXY.m_organizer.m_listIntensityScales != null && legendBoxXY.m_organizer.m_listIntensityScales.Count > 0);
                    // The summary scale needs both intensity scales in the organizer and the box's
                    // own intensity scale visible.
                    bool summaryIntensityScale = intensityScale && legendBoxXY.m_legendBoxIntensityScale.m_bVisible;

                    //Render from left to right.
                    if (legendBoxXY.m_layout == LegendBoxLayout.HorizontalRowWrap
                      || legendBoxXY.m_layout == LegendBoxLayout.HorizontalRowSpan)
                    {
                        //Valid row/column contents.
                        int iMarginScrollOffset = (legendBoxXY.m_horizontalScrollBar != null) ? legendBoxXY.m_horizontalScrollBar.Value : 0;
                        int iPlotScrollOffset = (legendBoxXY.m_verticalScrollBar != null) ? legendBoxXY.m_verticalScrollBar.Value : 0;

                        //Create a text drawing container
                        List<BatchTextDrawItem> recognitionPattern = new List<BatchTextDrawItem>();

                        bool isChecked;
                        RectangleF checkValidRect;
                        for (int ixColumn = 0; ixColumn < legendBoxXY.m_organizer.m_iNumberOfColumns; ixColumn++)
                        {
                            for (int ixRow = 0; ixRow < legendBoxXY.m_organizer.m_iNumberOfRows; ixRow++)
                            {
                                //Reached the end of the row/col contents?
                                if (ixTitle >= titles.Count || ixLinkObject >= linkObjects.Count)
                                    break;

                                // RenderCategoryTitle sets isChecked, which decides whether this
                                // cell consumes a link object.
                                if (titles[ixTitle].m_bIsCategoryTitle)
                                {
                                    RenderCategoryTitle(legendBoxXY,
                                 legendBoxEnclosingRectangleMatrixLeftTopX,
                                 legendBoxEnclosingRectangleMatrixLeftTopY,
                                 ixRow,
                                 ixColumn,
                                 legendBoxXY.m_organizer.m_iColumnWidth,
                                 legendBoxXY.m_organizer.m_iRowHeight,
                                 iMarginScrollOffset,
                                 iPlotScrollOffset,
                                 outerBorderWidth,
                                 legendBoxXY.m_organizer.m_fontTexts,
                                 legendBoxXY.m_colorCategory,
                                 titles,
                                 ixTitle,
                                 out isChecked,
                                 recognitionPattern);
                                }
                                else
                                {
                                    isChecked = true;


                                    object oLinkObject = linkObjects[ixLinkObject];

                                    Color titleColor = legendBoxXY.m_colorSeriesTitle;
                                    // In this layout intensity layers can also color their titles;
                                    // the vertical layout colors series titles only.
                                    if (legendBoxXY.m_bUseSeriesTitlesColors && oLinkObject is SeriesBaseXY) //If owned by Series, with respective color change that.
                                    {
                                        titleColor = (oLinkObject as SeriesBaseXY).GetColor();
                                    }
                                    else if (legendBoxXY.m_bUseSeriesTitlesColors && oLinkObject is PersistentSeriesRenderingIntensityLayer)
                                    {
                                        titleColor = (oLinkObject as PersistentSeriesRenderingIntensityLayer).m_titleItem.m_color;
                                    }


                                    //Draw a legend box scale if assigned to LinkObject.
                                    int legendBoxScaleTotalWidth, legendBoxScaleTotalHeight, legendBoxScaleLeft, legendBoxScaleTop, legendBoxScaleCellWidth, legendBoxScaleCellHeight, valueScaleX, valueScaleY;
                                    // The horizontal layout passes intensityScale here, where the
                                    // vertical layout passes bAssignsColorsDirectlyToTitlesText.
                                    GetLegendEntryLayoutHorizontal(legendBoxXY, legendBoxEnclosingRectangleMatrixLeftTopX, legendBoxEnclosingRectangleMatrixLeftTopY, outerBorderWidth, iMarginScrollOffset, iPlotScrollOffset, ixColumn, ixRow, legendBoxXY.m_organizer.m_iRowHeight, legendBoxXY.m_organizer.m_iColumnWidth, legendBoxXY.m_organizer.m_iMarginDimension2, summaryIntensityScale, intensityScale, out legendBoxScaleTotalWidth, out legendBoxScaleTotalHeight, out legendBoxScaleLeft, out legendBoxScaleTop, out legendBoxScaleCellWidth, out legendBoxScaleCellHeight, out valueScaleX, out valueScaleY, ref legendBoxXY.m_organizer.m_listRenderedVisualisations);

                                    //Check if is either ColorRelated or nothing.
                                    if (oLinkObject is IntensityGridSeries || oLinkObject is IntensityMeshSeries)
                                    {
                                        //IntensitySeriesBase.
                                        IntensitySeriesBase surface = oLinkObject as IntensitySeriesBase;
                                        LayoutLegendBoxValueScale(
                                          valueScaleX,
                                          valueScaleY,
                                          legendBoxScaleLeft,
                                          legendBoxScaleTop,
                                          surface,
                                          legendBoxXY.m_organizer.m_paletteCollection,
                                          surface.m_bVisible,
                                          surface.m_bShowInLegendBox,
                                          surface.m_contourLineStyle.m_fWidth,
                                          surface.m_toneColor,
                                          IntensityMeshSeries.GetLegendFillStyle(surface),
                                          surface.m_title,
                                          surface.m_palette,
                                          surface.m_strLegendBoxValuesFormat,
                                          surface.m_strUnitsText,
                                          4,
                                          legendBoxXY.m_organizer.m_markerSizeLineScrollBarEditorPair,
                                          ref legendBoxXY.m_organizer.m_listRenderedVisualisations,
                                          ref legendBoxXY.m_organizer.m_listRenderedVisualisationTitles,
                                          ref legendBoxXY.m_organizer.m_listTitleRenderingTransform,
                                          titles,
                                          recognitionPattern,
                                          legendBoxXY);
                                    }
                                    else if (oLinkObject is PersistentSeriesRenderingIntensityLayer)
                                    {
                                        //PersistentSeriesRenderingIntensityLayer.
                                        PersistentSeriesRenderingIntensityLayer surface = oLinkObject as PersistentSeriesRenderingIntensityLayer;
                                        // A layer is always drawn as visible, with zero line
                                        // width, white tone and PalettedByY fill.
                                        LayoutLegendBoxValueScale(
                                          valueScaleX,
                                          valueScaleY,
                                          legendBoxScaleLeft,
                                          legendBoxScaleTop,
                                          surface,
                                          legendBoxXY.m_organizer.m_paletteCollection,
                                          true,
                                          surface.m_bShowTextInLegendBox,
                                          0,
                                          Color.White,
                                          SurfaceFillStyle.PalettedByY,
                                          surface.m_titleItem.SeriesTitle,
                                          surface.m_palette,
                                          surface.m_strLegendBoxValuesFormat,
                                          surface.m_strUnitsText,
                                          4,
                                          legendBoxXY.m_organizer.m_markerSizeLineScrollBarEditorPair,
                                          ref legendBoxXY.m_organizer.m_listRenderedVisualisations,
                                          ref legendBoxXY.m_organizer.m_listRenderedVisualisationTitles,
                                          ref legendBoxXY.m_organizer.m_listTitleRenderingTransform,
                                          titles,
                                          recognitionPattern,
                                          legendBoxXY);
                                    }
                                    else
                                    {
                                        //Render title.
                                        RenderLegend(legendBoxXY,
                                 oLinkObject as SeriesBaseXY,
                                 titles[ixTitle].m_strText,
                                 titleColor,
                                 legendBoxXY.m_organizer.m_paletteCollection,
                                 legendBoxScaleLeft,
                                 legendBoxScaleTop,
                                 legendBoxXY.m_iIconMargin,
                                 legendBoxScaleCellWidth,
                                 legendBoxScaleCellHeight,
                                 legendBoxXY.m_iIconWidth,
                                 legendBoxXY.m_iIconHeight,
                                 legendBoxScaleTotalWidth,
                                 legendBoxScaleTotalHeight,
                                 legendBoxXY.m_bShowCheckboxes, ref recognitionPattern);
                                    }
                                }
                                if (isChecked == true)
                                {
                                    ixLinkObject++;
                                }
                                ixTitle++;
                            }
                        }
                        // Text is drawn once after all cells, clipped to the box's valid rect. The
                        // previous GN region is restored afterwards. With an empty rect nothing is
                        // drawn, but the queue is still cleared.
                        checkValidRect = SetCheckValidRect(legendBoxXY, true);
                        if (checkValidRect.Height > 0 && checkValidRect.Width > 0)
                        {
                            RectangleF invalidRect = GN.GetValidRegion();
                            GN.SetValidRegion(checkValidRect);
                            GN.RenderTextBatch(recognitionPattern);
                            GN.SetValidRegion(invalidRect);
                        }
                        ExtensionsClass.ClearList(recognitionPattern);
                    }
                    else
                    {
                        //Valid row/column contents.
                        int iMarginScrollOffset = (legendBoxXY.m_horizontalScrollBar != null) ? legendBoxXY.m_horizontalScrollBar.Value : 0;
                        int iPlotScrollOffset = (legendBoxXY.m_verticalScrollBar != null) ? legendBoxXY.m_verticalScrollBar.Value : 0;

                        //Create a text drawing container
                        List<BatchTextDrawItem> recognitionPattern = new List<BatchTextDrawItem>();

                        bool isChecked;
                        RectangleF checkValidRect;
                        // Here ixColumn counts up to m_iNumberOfRows and ixRow up to
                        // m_iNumberOfColumns. The calls below pass them in the matching order, so
                        // keep both places consistent.
                        for (int ixColumn = 0; ixColumn < legendBoxXY.m_organizer.m_iNumberOfRows; ixColumn++)
                        {
                            for (int ixRow = 0; ixRow < legendBoxXY.m_organizer.m_iNumberOfColumns; ixRow++)
                            {
                                if (ixTitle >= titles.Count || ixLinkObject >= linkObjects.Count)
                                    break;

                                // A category title with null or empty text is not drawn as a
                                // heading and takes the entry path.
                                if (titles[ixTitle].m_strText != null && titles[ixTitle].m_strText.Length > 0 && titles[ixTitle].m_bIsCategoryTitle)
                                {
                                    // A heading consumes no link object.
                                    isChecked = false;
                                    string text = "";
                                    if (titles[ixTitle].m_strText != null) text = titles[ixTitle].m_strText;

                                    // Example: box left 100, inset 5, ixColumn 2, width 80, scroll
                                    // 30 gives X = 100 + 5 + 160 - 30 = 235.
                                    int rectRectangleX = legendBoxEnclosingRectangleMatrixLeftTopX + outerBorderWidth + ixColumn * legendBoxXY.m_organizer.m_iColumnWidth - iMarginScrollOffset;
                                    int trectRectangleY = legendBoxEnclosingRectangleMatrixLeftTopY + outerBorderWidth + ixRow * legendBoxXY.m_organizer.m_iRowHeight - iPlotScrollOffset;
                                    Rectangle textSize = BG(text, legendBoxXY.m_organizer.m_fontTexts);
                                    RectangleF rectRectangle = new RectangleF(rectRectangleX, trectRectangleY, textSize.Width, textSize.Height);

                                    // A rect fully outside the valid area is skipped. A rect cut
                                    // narrower than the text has the text shortened to fit.
                                    if (TrimRenderingRectToValidRect(legendBoxXY, ref rectRectangle, false))
                                    {
                                        if (rectRectangle.Width < textSize.Width)
                                        {
                                            TrimTextToValidWidth(ref text, legendBoxXY.m_organizer.m_fontTexts, BG, ref rectRectangle, rectRectangleX);
                                        }

                                        BatchTextDrawItem item = new BatchTextDrawItem(legendBoxXY,
                                                                            null,
                                                                            text,
                                                                            new Arction.RenderingDefinitions.PointFloat(rectRectangleX, trectRectangleY),
                                                                            legendBoxXY.m_organizer.m_fontTexts,
                                                                            legendBoxXY.m_colorCategory,
                                           Arction.RenderingDefinitions.Alignment.Near,
                                           Arction.RenderingDefinitions.Alignment.Near,
                               0.0,
                               ref titles[ixTitle].m_textRenderingPolygon);
                                        // The stored measurement is the untrimmed text size.
                                        item.m_rectFTextMeasured = textSize;
                                        recognitionPattern.Add(item);
                                    }
                                }
                                else
                                {
                                    object linkObject = linkObjects[ixLinkObject];
                                    isChecked = true;

                                    Color titleColor = legendBoxXY.m_colorSeriesTitle;
                                    if (legendBoxXY.m_bUseSeriesTitlesColors && linkObject is SeriesBaseXY) //If owned by Series, with respective color change that.
                                    {
                                        titleColor = (linkObject as SeriesBaseXY).GetColor();
                                    }

                                    //Draw a scale for SurfaceGridSeriesBase and SurfaceMeshSeriesBase objects as instructed by that series.
                                    int legendBoxScaleTotalWidth, legendBoxScaleTotalHeight, legendBoxScaleLeft, legendBoxScaleTop, legendBoxScaleCellWidth, legendBoxScaleCellHeight, valueScaleX, valueScaleY;
                                    GetLegendEntryLayoutVertical(legendBoxXY, legendBoxEnclosingRectangleMatrixLeftTopX, legendBoxEnclosingRectangleMatrixLeftTopY, outerBorderWidth, iMarginScrollOffset, iPlotScrollOffset, ixRow, ixColumn, legendBoxXY.m_organizer.m_iRowHeight, legendBoxXY.m_organizer.m_iColumnWidth, legendBoxXY.m_organizer.m_iMarginDimension2, summaryIntensityScale, bAssignsColorsDirectlyToTitlesText, out legendBoxScaleTotalWidth, out legendBoxScaleTotalHeight, out legendBoxScaleLeft, out legendBoxScaleTop, out legendBoxScaleCellWidth, out legendBoxScaleCellHeight, out valueScaleX, out valueScaleY, ref legendBoxXY.m_organizer.m_listRenderedVisualisations);

                                    //Check if is either ColorRelated or nothing.
                                    if (linkObject is IntensityGridSeries || linkObject is IntensityMeshSeries)
                                    {
                                        //IntensitySeriesBase.
                                        IntensitySeriesBase surface = linkObject as IntensitySeriesBase;
                                        LayoutLegendBoxPointColor(
                                          valueScaleX,
                                          valueScaleY,
                                          surface,
                                          legendBoxXY.m_organizer.m_paletteCollection,
                                          legendBoxXY.m_organizer.m_scaleOffset,
                                          false,
                                          legendBoxScaleLeft,
                                          legendBoxScaleTop,
                                          surface.m_bVisible,
                                          surface.m_bShowInLegendBox,
                                          surface.m_contourLineStyle.m_fWidth,
                                          surface.m_toneColor,
                                          IntensityMeshSeries.GetLegendFillStyle(surface),
                                          surface.m_title,
                                          surface.m_palette,
                                          surface.m_strUnitsText,
                                          4,
                                          legendBoxXY.m_organizer.m_markerSizeLineScrollBarEditorPair,
                                          ref legendBoxXY.m_organizer.m_listRenderedVisualisations,
                                          ref legendBoxXY.m_organizer.m_listRenderedVisualisationTitles,
                                          ref legendBoxXY.m_organizer.m_listTitleRenderingTransform,
                                          titles,
                                          recognitionPattern,
                                          legendBoxXY);
                                    }
                                    else if (linkObject is PersistentSeriesRenderingIntensityLayer)
                                    {
                                        //PersistentSeriesRenderingIntensityLayer.
                                        PersistentSeriesRenderingIntensityLayer surface = linkObject as PersistentSeriesRenderingIntensityLayer;
                                        LayoutLegendBoxPointColor(
                                          valueScaleX,
                                          valueScaleY,
                                          surface,
                                          legendBoxXY.m_organizer.m_paletteCollection,
                                          legendBoxXY.m_organizer.m_scaleOffset,
                                          false,
                                          legendBoxScaleLeft,
                                          legendBoxScaleTop,
                                          true,
                                          surface.m_bShowTextInLegendBox,
                                          0,
                                          Color.White,
                                          SurfaceFillStyle.PalettedByY,
                                          surface.m_titleItem.SeriesTitle,
                                          surface.m_palette,
                                          surface.m_strUnitsText,
                                          4,
                                          legendBoxXY.m_organizer.m_markerSizeLineScrollBarEditorPair,
                                          ref legendBoxXY.m_organizer.m_listRenderedVisualisations,
                                          ref legendBoxXY.m_organizer.m_listRenderedVisualisationTitles,
                                          ref legendBoxXY.m_organizer.m_listTitleRenderingTransform,
                                          titles,
                                          recognitionPattern,
                                          legendBoxXY);
                                    }
                                    else
                                    {
                                        RenderLegend(legendBoxXY,
                                 linkObject as SeriesBaseXY,
                                 titles[ixTitle].m_strText,
                                 titleColor,
                                 legendBoxXY.m_organizer.m_paletteCollection,
                                 legendBoxScaleLeft,
                                 legendBoxScaleTop,
                                 legendBoxXY.m_iIconMargin,
                                 legendBoxScaleCellWidth,
                                 legendBoxScaleCellHeight,
                                 legendBoxXY.m_iIconWidth,
                                 legendBoxXY.m_iIconHeight,
                                 legendBoxScaleTotalWidth,
                                 legendBoxScaleTotalHeight,
                                 legendBoxXY.m_bShowCheckboxes,
                                 ref recognitionPattern);
                                    }
                                }
                                if (isChecked == true)
                                {
                                    ixLinkObject++;
                                }
                                ++ixTitle;
                            }
                        }
                        checkValidRect = SetCheckValidRect(legendBoxXY, true);
                        if (checkValidRect.Height > 0 && checkValidRect.Width > 0)
                        {
                            RectangleF invalidRect = GN.GetValidRegion();
                            GN.SetValidRegion(checkValidRect);
                            GN.RenderTextBatch(recognitionPattern);
                            GN.SetValidRegion(invalidRect);
                        }
                        ExtensionsClass.ClearList(recognitionPattern);
                    }
                }
            }
        }
#endif

        /// <summary>
        /// Draws the optional shadow and the filled 3D frame. m_viewXY.m_validRegion is restored,
        /// but the GN valid region is left set to the box rectangle for the drawing that follows.
        /// </summary>
        internal void DrawSeriesLegendsBG(int enclosingRectangleMatrixLeftTopX, int enclosingRectangleMatrixLeftTopY,
          int enclosingRectangleMatrixWidth, int enclosingRectangleMatrixHeight, int borderWidth, ref Rectangle enclosingRectangleTotal,
          Shadow shadow, int borderWidth2, Color borderColor, Fill fill)
        {
            Rectangle tempRectangle = new Rectangle(m_viewXY.m_validRegion.X, m_viewXY.m_validRegion.Y, m_viewXY.m_validRegion.Width, m_viewXY.m_validRegion.Height);
            // The region covers border and shadow. Example: width 200, border 3, shadow X offset
            // -4 gives a total width of 210, with the left edge moved 4 px left.
            int totalWidth = enclosingRectangleMatrixWidth + borderWidth * 2;
            int totalHeight = enclosingRectangleMatrixHeight + borderWidth * 2;
            int enclosingRectangleMatrixLeftTopX_2 = enclosingRectangleMatrixLeftTopX;
            int enclosingRectangleMatrixLeftTopY_2 = enclosingRectangleMatrixLeftTopY;

            if (shadow.m_bVisible)
            {
                totalWidth += Math.Abs(shadow.m_offset.m_iX);
                totalHeight += Math.Abs(shadow.m_offset.m_iY);
                if (shadow.m_offset.m_iX < 0)
                {
                    enclosingRectangleMatrixLeftTopX_2 += shadow.m_offset.m_iX;
                }
                if (shadow.m_offset.m_iY < 0)
                {
                    enclosingRectangleMatrixLeftTopY_2 += shadow.m_offset.m_iY;
                }
            }

            //Set valid region.
            m_viewXY.m_validRegion = new Rectangle(enclosingRectangleMatrixLeftTopX_2 - borderWidth, enclosingRectangleMatrixLeftTopY_2 - borderWidth, totalWidth, totalHeight);

            if (shadow.m_bVisible)
            {
                Fill shadowFill = new Fill(null);
                shadowFill.m_color = shadow.m_color;
                shadowFill.m_enumStyle = RectFillStyle.ColorOnly;
                shadowFill.m_enumGradientFillType = GradientFill.Solid;
                // The shadow is drawn first so the box covers it. It is the size of the inner
                // matrix, offset by the shadow offset.
                RenderRectangle(new Rectangle(enclosingRectangleMatrixLeftTopX + shadow.m_offset.m_iX, enclosingRectangleMatrixLeftTopY + shadow.m_offset.m_iY,
                    enclosingRectangleMatrixWidth, enclosingRectangleMatrixHeight), shadowFill, true);
                shadowFill.Dispose();
            }

            PointFloat gradientDirection = new PointFloat(0.5f, 0.5f);
            RectangleF rect = new RectangleF(enclosingRectangleMatrixLeftTopX, enclosingRectangleMatrixLeftTopY, enclosingRectangleMatrixWidth, enclosingRectangleMatrixHeight);
            RenderRectangle3D(rect, gradientDirection, fill, true, RectangleF.Empty, 0.0, BorderType.Inner, borderWidth2, borderColor, borderColor);

            m_viewXY.m_validRegion = tempRectangle; // Restore
            // The returned rectangle excludes both border and shadow.
            enclosingRectangleTotal = new Rectangle(enclosingRectangleMatrixLeftTopX, enclosingRectangleMatrixLeftTopY, enclosingRectangleMatrixWidth, enclosingRectangleMatrixHeight);

            GN.SetValidRegion(enclosingRectangleTotal);
        }

#if LEGEND_ORGANIZER // the other build's palette scale and wireframe legend layout, called only from its RenderLegendBox above
        /// <summary>
        /// Lays out one vertical palette scale: a bar per sorted palette step, optional separator
        /// strips between steps, value labels to the right, and a border. bVisible picks the
        /// direction. When true, steps are laid out top-down from ixLeft. When false, layout starts
        /// at the scale bottom and moves upward.
        /// </summary>
        private void LayoutLegendBoxPointValueColor(int surfaceScaleX, int surfaceScaleY, int scaleOffset, object linkObject, bool bVisible, double dLineWidth, Color toneColor, SurfaceFillStyle enumFillStyle, ValueRangePalette paletteSingleValueBased, LegendBoxBase legendBoxBase, PointInt markerSizeLineScrollBarEditorPair, List<TitleItem> titles, List<BatchTextDrawItem> recognitionPattern)
        {
            LegendBoxSurfaces legendBoxSurfaces = GetLegendBoxSurfaces(legendBoxBase);
            Color surfaceSeriesLegendBoxValueColor = legendBoxBase.m_colorSeriesValue;
            Font surfaceSeriesLegendBoxValueFont = legendBoxBase.m_fontValueText;

            int borderWidthReverseOffset = legendBoxSurfaces.m_iScaleBorderWidth;

            //Layout gradient scale bar.
            Size surfaceSize = legendBoxSurfaces.m_sizeGrid;

            // ixLeft is the Y where the scale starts: the marker pair's Y plus scaleOffset.
            float ixLeft = markerSizeLineScrollBarEditorPair.Y + scaleOffset;
            float spacing = (float)dLineWidth;

            // The scale border width doubles as the inset of the bars and as the border line
            // width.
            float linePolygonOffset = borderWidthReverseOffset;

            //Scale bar dimensions.
            float barDimension2 = legendBoxSurfaces.m_iScaleSizeDim2;
            float barDimension1 = legendBoxSurfaces.m_iScaleSizeDim1;

            //Initial bar positions.
            float barPositionX = markerSizeLineScrollBarEditorPair.X + linePolygonOffset;
            float barPositionY = ixLeft + linePolygonOffset;

            // For these series types the separator thickness is 1 px whenever the contour line
            // setting is not its zero-valued member, and 0 otherwise. For any other link object,
            // the dLineWidth argument is used.
            if (linkObject is WaterfallSeries3D)
            {
                spacing = (int)((linkObject as WaterfallSeries3D).m_contourLineStyle) == 0 ? 0 : 1;
            }
            else if (linkObject is SurfaceGridSeries3D)
            {
                spacing = (int)((linkObject as SurfaceGridSeries3D).m_contourLineType) == 0 ? 0 : 1;
            }
            else if (linkObject is SurfaceMeshSeries3D)
            {
                spacing = (int)((linkObject as SurfaceMeshSeries3D).m_contourLineType) == 0 ? 0 : 1;
            }
            else if (linkObject is IntensitySeriesBase)
            {
                spacing = (int)((linkObject as IntensitySeriesBase).m_contourLineType) == 0 ? 0 : 1;
            }

            // In reverse direction the layout starts at the bottom edge of the scale. Each step
            // then moves barPositionY up by its own height before it is drawn.
            if (!bVisible)
            {
                barPositionY += barDimension1;
            }

            float barLeft = surfaceScaleX + barPositionX;

            //Color segments.
            if (paletteSingleValueBased.m_listSortedSteps.Count != (paletteSingleValueBased.m_listSteps != null ? paletteSingleValueBased.m_listSteps.Count : 0))
            {
                paletteSingleValueBased.RefreshSortedSteps();
            }
            List<PaletteStep> paletteSteps = paletteSingleValueBased.SortedSteps;

            int styleCount = paletteSteps.Count;
            // An empty palette draws nothing, not even the min label or the border.
            if (styleCount < 1) return;

            // This is the value span the bar covers, from the palette minimum to the last step's
            // maximum. Every step's pixel height is its share of this span.
            double dHeightPySliceUnit = (paletteSteps[styleCount - 1].m_dMaxValue - paletteSingleValueBased.m_dMinValue);
            // These are the pixels left for the steps after the separators are taken out. Example:
            // bar 200 px, 5 steps, spacing 1 gives 200 - 4 = 196.
            double barDimension1InSlices = barDimension1 - (styleCount - 1) * spacing;
            string strText = "";
            Rectangle textMeasure = Rectangle.Empty;
            // When the separators use the whole bar, nothing is drawn: no bars, no labels and no
            // border.
            if (barDimension1InSlices <= 0d) return;

            //Calculate how many pixels one y slice unit is.
            double dLeftoverAccumulation = 0;
            // Step pixel heights are truncated, and the dropped fractions are summed in
            // dLeftoverAccumulation; each time the sum reaches 1 the current step gets one extra
            // pixel. Example: 196 px for a span of 100 with steps of 30 gives 58.8, so the first
            // step is 58 px with 0.8 carried; the next 30-unit step is 58 + 1 = 59 px with 0.6
            // carried. The bar height is kept without drift from rounding.
            double dStepHeight = Math.Abs(paletteSteps[0].m_dMaxValue - paletteSingleValueBased.m_dMinValue);
            dLeftoverAccumulation = (barDimension1InSlices * dStepHeight / dHeightPySliceUnit);
            int iStepHeight = (int)(barDimension1InSlices * dStepHeight / dHeightPySliceUnit);
            dLeftoverAccumulation -= iStepHeight;

            if (!bVisible)
            {
                barPositionY -= iStepHeight;
            }
            // In reverse direction this is the bottom of the scale. In forward direction it is
            // replaced after the loop.
            float scaleBottomY = surfaceScaleY + barPositionY + iStepHeight;
            float scaleTopY = surfaceScaleY + ixLeft;
            Rectangle barRect = new Rectangle((int)barLeft, (int)(surfaceScaleY + barPositionY), (int)barDimension2, iStepHeight);
            // barFill is replaced per step and each earlier fill is disposed first. The last one
            // is disposed at the end of the method.
            Fill barFill = GetPaletteFill(enumFillStyle, paletteSingleValueBased, paletteSteps, toneColor, 0, false, bVisible);

            float surfaceLogicalW = surfaceSize.Width;
            float surfaceLogicalH = surfaceSize.Height;

            //Render bar.
            RectangleF barRenderRect = barRect;
            if (TrimRenderingRectToValidRect(legendBoxBase, ref barRenderRect, true))
            {
                Rectangle barRectTrimmed = new Rectangle((int)(barRenderRect.X), (int)(barRenderRect.Y), (int)(barRenderRect.Width), (int)(barRenderRect.Height));

                m_viewXY.m_validRegion = barRectTrimmed;
                TryFillRendererBar(enumFillStyle, barRect, barFill, barRectTrimmed);

                // The GN clip region is narrowed to the bar for the wireframe and restored right
                // after.
                RectangleF prevValidRegion = GN.GetValidRegion();
                GN.SetValidRegion(barRenderRect);
                // The wireframe receives the step's bottom Y and a height one pixel short of the
                // bar.
                RenderSurfaceLegendwireframe(linkObject, barLeft, surfaceScaleY + barPositionY + iStepHeight, surfaceLogicalW, surfaceLogicalH, barDimension2, iStepHeight - 1f,
                  paletteSteps, 0, bVisible);
                GN.SetValidRegion(prevValidRegion);
            }

            //Spacing is drawn high to low - forward if bVisible, backward otherwise.
            if (0 < spacing)
            {
                // In reverse direction the separator sits just above the step just drawn. In
                // forward direction it sits below the step, and barPositionY then moves past it.
                if (!bVisible)
                {
                    barPositionY -= spacing;
                }
                else
                {
                    barPositionY += iStepHeight;
                }

                barRect = new Rectangle((int)barLeft, (int)(surfaceScaleY + barPositionY), (int)barDimension2, (int)spacing);

                barFill.m_color = StepFillColor(linkObject, paletteSteps, 0);
                barFill.m_enumGradientFillType = GradientFill.Solid;
                barFill.m_enumStyle = RectFillStyle.ColorOnly;

                barRenderRect = new RectangleF(barRect.X, barRect.Y, barRect.Width, barRect.Height);
                if (TrimRenderingRectToValidRect(legendBoxBase, ref barRenderRect, true))
                {
                    Rectangle prevSetVal = m_viewXY.m_validRegion;
                    m_viewXY.m_validRegion = new Rectangle((int)barRenderRect.X, (int)barRenderRect.Y, (int)barRenderRect.Width, (int)barRenderRect.Height);

                    RenderRectangle(barRect, barFill, true);

                    m_viewXY.m_validRegion = prevSetVal;
                }

                //Add padding under/above bar.
                if (bVisible)
                {
                    barPositionY += spacing;
                }
            }
            else
            {
                //Add padding under/above bar without spacing.
                if (bVisible)
                {
                    barPositionY += iStepHeight;
                }
            }

            // Index -1 formats the palette minimum. This label goes at the top of the scale in
            // forward direction and at the bottom in reverse.
            strText = PaletteValueFormatter.FormatStepValue(linkObject, paletteSingleValueBased, -1);
            textMeasure = BG(strText, surfaceSeriesLegendBoxValueFont);
            // All value labels share this X: right of the bar by scaleOffset plus the border
            // width.
            float textsX = barLeft + barDimension2 + scaleOffset + linePolygonOffset;
            float textsY = surfaceScaleY + ixLeft + barDimension1 + linePolygonOffset;
            if (bVisible)
            {
                textsY = surfaceScaleY + ixLeft + linePolygonOffset;
            }
            textMeasure.Location = new Point((int)textsX, (int)textsY);
            if (paletteSingleValueBased.m_bShowMinValueLegendLabel)
            {
                // The TitleItem is added before the BatchTextDrawItem is built so the item can
                // take a ref to that entry's m_textRenderingPolygon. Taking a ref to a field
                // through the list indexer only compiles because TitleItem is a reference type.
                titles.Add(new TitleItem(strText, textMeasure, false)); // Legend text.
                recognitionPattern.Add(new BatchTextDrawItem(legendBoxSurfaces,
                                                    null,
                                                    strText,
                                                    new Arction.RenderingDefinitions.PointFloat(textsX, textsY),
                                                    surfaceSeriesLegendBoxValueFont,
                                                    surfaceSeriesLegendBoxValueColor,
                                                    Arction.RenderingDefinitions.Alignment.Near,
                                                    Arction.RenderingDefinitions.Alignment.Far,
                                                    0.0,
                                                    ref titles[titles.Count - 1].m_textRenderingPolygon));
            }

            // Each later step draws its bar and then labels the boundary it shares with the
            // previous step, which is the previous step's maximum value.
            for (int ixStep = 1; ixStep < styleCount; ixStep++)
            {
                dStepHeight = paletteSteps[ixStep].m_dMaxValue - paletteSteps[ixStep - 1].m_dMaxValue;
                double dStepPixels = dStepHeight * barDimension1InSlices / dHeightPySliceUnit;
                iStepHeight = (int)dStepPixels;
                dStepPixels -= iStepHeight;

                //Accumulate.
                dLeftoverAccumulation += dStepPixels;
                if (1.0 <= dLeftoverAccumulation)
                {
                    //Add.
                    iStepHeight += 1;
                    //Reset.
                    dLeftoverAccumulation -= 1;
                }

                //Forward loop layout if bVisible, otherwise loop backward.
                if (!bVisible)
                {
                    barPositionY -= iStepHeight;
                }
                textsY = surfaceScaleY + barPositionY;

                //Color filler bar.
                barRect = new Rectangle((int)barLeft, (int)textsY, (int)barDimension2, iStepHeight);

                if (barFill != null) barFill.Dispose();
                barFill = GetPaletteFill(enumFillStyle, paletteSingleValueBased, paletteSteps, toneColor, ixStep, false, bVisible);

                //Render color-filled bar.
                barRenderRect = barRect;
                if (TrimRenderingRectToValidRect(legendBoxBase, ref barRenderRect, true))
                {
                    Rectangle barRectTrimmed = new Rectangle((int)(barRenderRect.X), (int)(barRenderRect.Y), (int)(barRenderRect.Width), (int)(barRenderRect.Height));

                    m_viewXY.m_validRegion = barRectTrimmed;

                    TryFillRendererBar(enumFillStyle, barRect, barFill, barRectTrimmed);

                    RectangleF prevValidRegion = GN.GetValidRegion();
                    GN.SetValidRegion(barRenderRect);
                    RenderSurfaceLegendwireframe(linkObject, barLeft, textsY + iStepHeight, surfaceLogicalW, surfaceLogicalH, barDimension2, iStepHeight - 1f,
                      paletteSteps, ixStep, bVisible);
                    GN.SetValidRegion(prevValidRegion);
                }

                if (!bVisible)
                {
                    barPositionY -= spacing;
                }
                else
                {
                    barPositionY += iStepHeight;
                }
                textsY = surfaceScaleY + barPositionY;

                //Draw spacing.
                if (0 < spacing && ixStep < styleCount - 1)
                {
                    barRect = new Rectangle((int)barLeft, (int)textsY, (int)barDimension2, (int)spacing);

                    barFill.m_color = StepFillColor(linkObject, paletteSteps, ixStep);
                    barFill.m_enumStyle = RectFillStyle.ColorOnly;
                    barFill.m_enumGradientFillType = GradientFill.Solid;
                    barRenderRect = new RectangleF(barRect.X, barRect.Y, barRect.Width, barRect.Height);
                    if (TrimRenderingRectToValidRect(legendBoxBase, ref barRenderRect, true))
                    {
                        Rectangle prevSetVal = m_viewXY.m_validRegion;

                        m_viewXY.m_validRegion = new Rectangle((int)barRenderRect.X, (int)barRenderRect.Y, (int)barRenderRect.Width, (int)barRenderRect.Height);

                        RenderRectangle(barRect, barFill, true);

                        m_viewXY.m_validRegion = prevSetVal;
                    }
                }
                textsY = surfaceScaleY + barPositionY;

                strText = PaletteValueFormatter.FormatStepValue(linkObject, paletteSingleValueBased, ixStep - 1);

                //Layout text.
                textMeasure = BG(strText, surfaceSeriesLegendBoxValueFont);
                if (!bVisible)
                {
                    textsY += spacing + iStepHeight + spacing / 2;
                }
                else
                {
                    textsY += -iStepHeight + spacing / 2;
                }
                textMeasure.Location = new Point((int)textsX, (int)textsY);
                // A boundary label is dropped when it overlaps any earlier title, and when the
                // previous step hides its label. The last boundary is handled below.
                if (ixStep < styleCount - 1 && OverlapCheck2(titles, textMeasure) == false)
                {
                    if (paletteSteps[ixStep - 1].m_bShowLegendLabel)
                    {
                        titles.Add(new TitleItem(strText, textMeasure, false));
                        BatchTextDrawItem item = new BatchTextDrawItem(legendBoxSurfaces,
                                                            null,
                                                            strText,
                                                            new Arction.RenderingDefinitions.PointFloat(textsX, textsY),
                                                            surfaceSeriesLegendBoxValueFont,
                                                            surfaceSeriesLegendBoxValueColor,
                                                            Arction.RenderingDefinitions.Alignment.Near,
                                                            Arction.RenderingDefinitions.Alignment.Far,
                                                            0.0,
                                                            ref titles[titles.Count - 1].m_textRenderingPolygon);
                        item.m_rectFTextMeasured = BG(strText, surfaceSeriesLegendBoxValueFont);
                        recognitionPattern.Add(item);
                    }
                }
                else if (ixStep == styleCount - 1)
                {
                    string sMaxValueString = PaletteValueFormatter.FormatStepValue(linkObject, paletteSingleValueBased, styleCount - 1);

                    Rectangle textMeasureMaxValue = BG(sMaxValueString, surfaceSeriesLegendBoxValueFont);
                    float textMeasureMaxValueY = surfaceScaleY + ixLeft + scaleOffset;

                    if (bVisible)
                    {
                        textMeasureMaxValueY += textMeasureMaxValue.Height / 2f;
                    }
                    else
                    {
                        textMeasureMaxValueY -= textMeasureMaxValue.Height / 2f;
                    }

                    textMeasureMaxValue.Location = new Point((int)textsX, (int)(textMeasureMaxValueY));
                    if (paletteSteps[styleCount - 1].m_bShowLegendLabel && !OverlapCheck2(titles, textMeasure))
                    {
                        if (OverlapCheck2(new List<TitleItem>() { new TitleItem(strText, textMeasure, false) }, textMeasureMaxValue) == false)
                        {
                            titles.Add(new TitleItem(strText, textMeasure, false));
                            BatchTextDrawItem item = new BatchTextDrawItem(legendBoxSurfaces,
                                                                null,
                                                                strText,
                                                                new Arction.RenderingDefinitions.PointFloat(textsX, textsY),
                                                                surfaceSeriesLegendBoxValueFont,
                                                                surfaceSeriesLegendBoxValueColor,
                                                                Arction.RenderingDefinitions.Alignment.Near,
                                                                Arction.RenderingDefinitions.Alignment.Far,
                                                                0.0,
                                                                ref titles[titles.Count - 1].m_textRenderingPolygon);
                            item.m_rectFTextMeasured = BG(strText, surfaceSeriesLegendBoxValueFont);
                            recognitionPattern.Add(item);
                        }
                    }
                }

                if (bVisible)
                {
                    barPositionY += spacing;
                }
            }

            //Last color step value.
            if (!bVisible)
            {
                scaleTopY = barRect.Y;
                textsY = scaleTopY;
            }
            else
            {
                scaleTopY += linePolygonOffset;
                scaleBottomY = barRect.Y + barRect.Height;
                textsY = scaleBottomY;
            }

            // The maximum-value label is recorded with an empty rectangle, unlike the other value
            // labels.
            if (paletteSteps[styleCount - 1].m_bShowLegendLabel)
            {
                strText = PaletteValueFormatter.FormatStepValue(linkObject, paletteSingleValueBased, styleCount - 1);
                textMeasure = BG(strText, surfaceSeriesLegendBoxValueFont);
                titles.Add(new TitleItem(strText, Rectangle.Empty, false));
                BatchTextDrawItem item = new BatchTextDrawItem(legendBoxSurfaces,
                                                    null,
                                                    strText,
                                                    new Arction.RenderingDefinitions.PointFloat(textsX, textsY),
                                                    surfaceSeriesLegendBoxValueFont,
                                                    surfaceSeriesLegendBoxValueColor,
                                                    Arction.RenderingDefinitions.Alignment.Near,
                                                    Arction.RenderingDefinitions.Alignment.Far,
                                                    0.0,
                                                    ref titles[titles.Count - 1].m_textRenderingPolygon);
                item.m_rectFTextMeasured = BG(strText, surfaceSeriesLegendBoxValueFont);
                recognitionPattern.Add(item);
            }

            //Layout border rectangle.
            float enclosingRectangleMinX, enclosingRectangleMinY, enclosingRectangleMaxX, enclosingRectangleMaxY;

            // The border rectangle is grown by half the border width on each side so the stroke is
            // centered on the bar edges.
            enclosingRectangleMinY = scaleTopY - linePolygonOffset / 2;
            enclosingRectangleMinX = barLeft - linePolygonOffset / 2;
            enclosingRectangleMaxX = barLeft + barDimension2 + linePolygonOffset / 2;
            enclosingRectangleMaxY = scaleBottomY + linePolygonOffset / 2;

            RectangleF scaleEnclose = new RectangleF(enclosingRectangleMinX, enclosingRectangleMinY, enclosingRectangleMaxX - enclosingRectangleMinX + 1, enclosingRectangleMaxY - enclosingRectangleMinY + 1);
            if (TrimRenderingRectToValidRect(legendBoxBase, ref scaleEnclose, true))
            {
                //Draw outer border.
                LineStyle lineStyle = new LineStyle(null);
                lineStyle.m_color = legendBoxSurfaces.m_scaleBorderColor;
                lineStyle.m_fWidth = linePolygonOffset;
                lineStyle.m_enumPattern = LinePattern.Solid;
                lineStyle.m_enumAntiAliasing = LineAntialias.None;
                lineStyle.m_enumLineJoin = LineJoinStyle.Miter;

                RectangleF prevValidRegion = GN.GetValidRegion();
                GN.SetValidRegion(scaleEnclose);

                GN.RenderPolygon(GN.CreateLinePolygon(new PointFloat[]
                {
                    new PointFloat(enclosingRectangleMinX - linePolygonOffset / 2, enclosingRectangleMinY),
                    new PointFloat(enclosingRectangleMaxX + linePolygonOffset / 2, enclosingRectangleMinY),
                    new PointFloat(enclosingRectangleMaxX, enclosingRectangleMinY),
                    new PointFloat(enclosingRectangleMaxX, enclosingRectangleMaxY),
                    new PointFloat(enclosingRectangleMinX - linePolygonOffset / 2, enclosingRectangleMaxY),
                    new PointFloat(enclosingRectangleMaxX + linePolygonOffset / 2, enclosingRectangleMaxY),
                    new PointFloat(enclosingRectangleMinX, enclosingRectangleMaxY),
                    new PointFloat(enclosingRectangleMinX, enclosingRectangleMinY)
                }, true, lineStyle, false), true);

                GN.SetValidRegion(prevValidRegion);
                lineStyle.Dispose();
            }

            if (barFill != null)
            {
                barFill.Dispose();
            }
        }

        /// <summary>
        /// Draws the wireframe lines of a 3D surface, waterfall or intensity series over one
        /// palette bar. With no wireframe, or another link object type, nothing is drawn.
        /// </summary>
        private void RenderSurfaceLegendwireframe(object linkObject, float surfaceScaleX, float surfaceScaleY, float gridWidth, float gridHeight, float surfaceWidth, float surfaceHeight, List<PaletteStep> paletteSteps, int stepIndex, bool bVisible)
        {
            List<TwoPointIntegerArray> lines = null;

            if (linkObject is SurfaceGridSeries3D)
            {
                var surfaceGrid = linkObject as SurfaceGridSeries3D;
                if (surfaceGrid.m_wireframeType != WireframeType.None)
                {
                    lines = GetGridLineRenderPolygons(surfaceScaleX, surfaceScaleY, surfaceWidth, surfaceHeight, (LineStyle)surfaceGrid.m_lineStyleWireframe, surfaceGrid.m_wireframeType, paletteSteps, stepIndex, gridWidth, gridHeight, surfaceGrid.m_palette.m_type == PaletteType.Gradient, bVisible);
                }
            }
            else if (linkObject is SurfaceMeshSeries3D)
            {
                SurfaceMeshSeries3D surfaceMesh = linkObject as SurfaceMeshSeries3D;
                if (surfaceMesh.m_wireframeType != WireframeType.None)
                {
                    lines = GetGridLineRenderPolygons(surfaceScaleX, surfaceScaleY, surfaceWidth, surfaceHeight, (LineStyle)surfaceMesh.m_lineStyleWireframe, surfaceMesh.m_wireframeType, paletteSteps, stepIndex, gridWidth, gridHeight, (surfaceMesh.m_palette.m_type == PaletteType.Gradient), bVisible);
                }
            }
            else if (linkObject is WaterfallSeries3D)
            {
                WaterfallSeries3D waterfall = linkObject as WaterfallSeries3D;
                if (waterfall.m_wireframeStyle != WireframeStyle.None)
                {
                    lines = GetGridLineRenderPolygons(surfaceScaleX, surfaceScaleY, surfaceWidth, surfaceHeight, gridWidth, gridHeight, (LineStyle)waterfall.m_lineStyleWireframe, waterfall.m_wireframeStyle, paletteSteps, stepIndex, gridWidth, gridHeight, (waterfall.m_palette.m_type == PaletteType.Gradient), bVisible);
                }
            }
            else if (linkObject is IntensitySeriesBase)
            {
                IntensitySeriesBase intensity = linkObject as IntensitySeriesBase;
                if (intensity.m_wireframeType != WireframeType.None)
                {
                    lines = GetGridLineRenderPolygons(surfaceScaleX, surfaceScaleY, surfaceWidth, surfaceHeight, intensity.m_lineStyleWireframe, ExtensionsClass.ToWireframeType(intensity.m_wireframeType), paletteSteps, stepIndex, gridWidth, gridHeight, (intensity.m_palette.m_type == PaletteType.Gradient), bVisible);
                }
            }

            if (lines != null)
            {
                foreach (TwoPointIntegerArray polygon in lines)
                {
                    GN.RenderPolygon(polygon, true);
                }
            }
        }
#endif
    }
}
