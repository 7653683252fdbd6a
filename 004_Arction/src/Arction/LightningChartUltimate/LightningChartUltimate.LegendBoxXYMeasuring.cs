/*
 * Sizes the legend box of the XY chart view and prepares its entries. MeasureLegendBoxXY measures
 * each entry through the caller's measureText delegate. From those sizes it derives one shared
 * column width and a row and column count for horizontal or vertical layouts, and it raises one
 * ref flag per series type that has an entry shown. CollectLegendBoxItems builds a flat list of
 * text entries and a list of the series objects behind them, walking the series types in the same
 * fixed order as the measuring pass. CalculateIntensityScaleLayout places an intensity scale and
 * its two value texts from sizes it is given. All three read m_viewXY's series lists and return
 * results only through their list and ref parameters.
 */
namespace Arction.LightningChartUltimate
{
    using A;
    using Arction.LightningChartUltimate;
    using Arction.LightningChartUltimate.Axes;
    using Arction.LightningChartUltimate.SeriesXY;
    using Arction.LightningChartUltimate.Titles;
    using Arction.LightningChartUltimate.Views;
    using Arction.LightningChartUltimate.Views.ViewXY;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public sealed partial class LightningChartUltimate : UserControl, IChartNode
    {
        /// <summary>
        /// Entries follow a fixed type order: freeform point line, point line, sample data,
        /// constant line, bar, band, area, high-low, intensity grid, intensity mesh, polygon, then
        /// intensity layers. For each type whose flag is set, a heading entry goes first: the
        /// TI.B(0x3879) text followed by that type's caption. Then each series of that type that is
        /// marked for the legend adds its title. Headings get no listItemMapping entry, so once any
        /// heading is added the indexes of the two lists no longer line up.
        /// </summary>
        private void CollectLegendBoxItems(string strFreeformPointLineTitle, string strPointLineTitle, string strSampleDataTitle, string strConstantLineTitle, string strBarTitle, string strBandTitle, string strAreaTitle, string strHighLowTitle, string strIntensityGridTitle, string strIntensityMeshTitle, string strPolygonTitle, string strIntensityLayerTitle, bool bHasFreeformPointLine, bool bHasPointLine, bool bHasSampleData, bool bHasConstantLine, bool bHasBar, bool bHasBand, bool bHasArea, bool bHasHighLow, bool bHasIntensityGrid, bool bHasIntensityMesh, bool bHasPolygon, bool bHasIntensityLayer, List<EH> listItems, List<object> listItemMapping)
        {
            if (bHasFreeformPointLine)
            {
                // Every entry is created with an empty rectangle; no bounds are assigned in this
                // method.
                listItems.Add(new EH(TI.B(0x3879) + strFreeformPointLineTitle, (RectangleF) Rectangle.Empty));
            }
            // A series with m_bShowInLegendBox false gets neither a text entry nor a mapping
            // entry. Example: with the flag set and two freeform series, one hidden, listItems
            // gains a heading and one title, and listItemMapping gains one series.
            foreach (FreeformPointLineSeries freeformSeries in this.m_viewXY.m_listFreeformPointLineSeries)
            {
                if (freeformSeries.m_bShowInLegendBox)
                {
                    // The title entry and the mapping entry are added together, so listItemMapping
                    // holds the series in the same order as their title entries.
                    listItems.Add(new EH(freeformSeries.m_title.m_strTitleText, (RectangleF) Rectangle.Empty));
                    listItemMapping.Add(freeformSeries);
                }
            }
            if (bHasPointLine)
            {
                listItems.Add(new EH(TI.B(0x3879) + strPointLineTitle, (RectangleF) Rectangle.Empty));
            }
            foreach (PointLineSeries pointLineSeries in this.m_viewXY.m_listPointLineSeries)
            {
                if (pointLineSeries.m_bShowInLegendBox)
                {
                    listItems.Add(new EH(pointLineSeries.m_title.m_strTitleText, (RectangleF) Rectangle.Empty));
                    listItemMapping.Add(pointLineSeries);
                }
            }
            if (bHasSampleData)
            {
                listItems.Add(new EH(TI.B(0x3879) + strSampleDataTitle, (RectangleF) Rectangle.Empty));
            }
            foreach (SampleDataSeries sampleDataSeries in this.m_viewXY.m_listSampleDataSeries)
            {
                if (sampleDataSeries.m_bShowInLegendBox)
                {
                    listItems.Add(new EH(sampleDataSeries.m_title.m_strTitleText, (RectangleF) Rectangle.Empty));
                    listItemMapping.Add(sampleDataSeries);
                }
            }
            if (bHasConstantLine)
            {
                listItems.Add(new EH(TI.B(0x3879) + strConstantLineTitle, (RectangleF) Rectangle.Empty));
            }
            foreach (ConstantLine constantLine in this.m_viewXY.m_listConstantLineSeries)
            {
                if (constantLine.m_bShowInLegendBox)
                {
                    listItems.Add(new EH(constantLine.m_title.m_strTitleText, (RectangleF) Rectangle.Empty));
                    listItemMapping.Add(constantLine);
                }
            }
            if (bHasBar)
            {
                listItems.Add(new EH(TI.B(0x3879) + strBarTitle, (RectangleF) Rectangle.Empty));
            }
            foreach (BarSeries barSeries in this.m_viewXY.m_listBarSeries)
            {
                if (barSeries.m_bShowInLegendBox)
                {
                    listItems.Add(new EH(barSeries.m_title.m_strTitleText, (RectangleF) Rectangle.Empty));
                    listItemMapping.Add(barSeries);
                }
            }
            if (bHasBand)
            {
                listItems.Add(new EH(TI.B(0x3879) + strBandTitle, (RectangleF) Rectangle.Empty));
            }
            foreach (Band band in this.m_viewXY.m_listBands)
            {
                if (band.m_bShowInLegendBox)
                {
                    listItems.Add(new EH(band.m_title.m_strTitleText, (RectangleF) Rectangle.Empty));
                    listItemMapping.Add(band);
                }
            }
            if (bHasArea)
            {
                listItems.Add(new EH(TI.B(0x3879) + strAreaTitle, (RectangleF) Rectangle.Empty));
            }
            foreach (AreaSeries areaSeries in this.m_viewXY.m_listAreaSeries)
            {
                if (areaSeries.m_bShowInLegendBox)
                {
                    listItems.Add(new EH(areaSeries.m_title.m_strTitleText, (RectangleF) Rectangle.Empty));
                    listItemMapping.Add(areaSeries);
                }
            }
            if (bHasHighLow)
            {
                listItems.Add(new EH(TI.B(0x3879) + strHighLowTitle, (RectangleF) Rectangle.Empty));
            }
            foreach (HighLowSeries highLowSeries in this.m_viewXY.m_listHighLowSeries)
            {
                if (highLowSeries.m_bShowInLegendBox)
                {
                    listItems.Add(new EH(highLowSeries.m_title.m_strTitleText, (RectangleF) Rectangle.Empty));
                    listItemMapping.Add(highLowSeries);
                }
            }
            if (bHasIntensityGrid)
            {
                listItems.Add(new EH(TI.B(0x3879) + strIntensityGridTitle, (RectangleF) Rectangle.Empty));
            }
            foreach (IntensityGridSeries intensityGridSeries in this.m_viewXY.m_listIntensityGridSeries)
            {
                if (intensityGridSeries.m_bShowInLegendBox)
                {
                    listItems.Add(new EH(intensityGridSeries.m_title.m_strTitleText, (RectangleF) Rectangle.Empty));
                    listItemMapping.Add(intensityGridSeries);
                }
            }
            if (bHasIntensityMesh)
            {
                listItems.Add(new EH(TI.B(0x3879) + strIntensityMeshTitle, (RectangleF) Rectangle.Empty));
            }
            foreach (IntensityMeshSeries intensityMeshSeries in this.m_viewXY.m_listIntensityMeshSeries)
            {
                if (intensityMeshSeries.m_bShowInLegendBox)
                {
                    listItems.Add(new EH(intensityMeshSeries.m_title.m_strTitleText, (RectangleF) Rectangle.Empty));
                    listItemMapping.Add(intensityMeshSeries);
                }
            }
            if (bHasPolygon)
            {
                listItems.Add(new EH(TI.B(0x3879) + strPolygonTitle, (RectangleF) Rectangle.Empty));
            }
            foreach (PolygonSeries polygonSeries in this.m_viewXY.m_listPolygonSeries)
            {
                if (polygonSeries.m_bShowInLegendBox)
                {
                    listItems.Add(new EH(polygonSeries.m_title.m_strTitleText, (RectangleF) Rectangle.Empty));
                    listItemMapping.Add(polygonSeries);
                }
            }
            if (bHasIntensityLayer)
            {
                listItems.Add(new EH(TI.B(0x3879) + strIntensityLayerTitle, (RectangleF) Rectangle.Empty));
            }
            // WOB is walked as PersistentSeriesRenderingLayerBase and only intensity layers are
            // taken. They are checked with m_bShowTextInLegendBox and titled from m_titleItem, not
            // from the m_title fields the series use.
            foreach (PersistentSeriesRenderingLayerBase layerBase in this.m_viewXY.WOB)
            {
                if (layerBase is PersistentSeriesRenderingIntensityLayer)
                {
                    PersistentSeriesRenderingIntensityLayer intensityLayer = layerBase as PersistentSeriesRenderingIntensityLayer;
                    if (intensityLayer.m_bShowTextInLegendBox)
                    {
                        listItems.Add(new EH(intensityLayer.m_titleItem.m_strTitleText, (RectangleF) Rectangle.Empty));
                        // The layer itself is stored, through its base-type reference, as the
                        // mapping for its title entry.
                        listItemMapping.Add(layerBase);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the shared column width, row count and column count through ref parameters.
        /// maxLegendColWidth is only ever raised, so the value passed in acts as a lower bound. The
        /// boolHas flags are only ever set to true, and only under SeriesType categorization.
        /// Horizontal and HorizontalRowSpan layouts count cells; every other layout sums row
        /// heights instead.
        /// </summary>
        private void MeasureLegendBoxXY(LegendBoxXY legendBoxXY, int edgeMarginThickness, IList<SeriesBaseXY> listSeries, ZE measureText, string strTextFreeformPointLineSeries, string strTextPointLineSeries, string strTextSampleDataSeries, string strTextConstantLineSeries, string strTextBarSeries, string strTextBandSeries, string strTextAreaSeries, string strTextHighLowSeries, string strTextIntensityGridSeries, string strTextIntensityMeshSeries, string strTextPolygonSeries, string strTextIntensityLayer, int minItemWidth, Font fontTitle, Font fontValue, int rowHeight, List<object> listItemMapping, int intensityLayerCount, ref int legendBoxNumColumns, ref int legendBoxNumRows, ref int maxLegendColWidth, ref bool boolHasFreeformPointLineSeries, ref bool boolHasPointLineSeries, ref bool boolHasSampleDataSeries, ref bool boolHasConstantLineSeries, ref bool boolHasBarSeries, ref bool boolHasBand, ref bool boolHasArea, ref bool boolHasHighLow, ref bool boolHasIntensityGrid, ref bool boolHasIntensityMesh, ref bool boolHasPolygonSeries, ref bool boolHasIntensityLayer)
        {
            // Both maxima start at int.MinValue. With nothing to measure they lose every Math.Max
            // below and leave maxLegendColWidth unchanged.
            int maxItemWidth = int.MinValue;
            int maxCategoryWidth = int.MinValue;
            string str = "";
            // Intensity layer value labels are measured in the legend box's own value font, while
            // category captions use the fontValue argument.
            Font font = legendBoxXY.m_fontValueText;
            // Horizontal layouts give every entry one cell. count collects the cells, and the
            // method returns from inside this branch.
            if ((legendBoxXY.m_layout == LegendBoxLayout.Horizontal) || (legendBoxXY.m_layout == LegendBoxLayout.HorizontalRowSpan))
            {
                int count = 0;
                foreach (SeriesBaseXY series in listSeries)
                {
                    // Only series for which DRB returns true are counted; str then holds the text
                    // that is measured as the title.
                    if (series.DRB(out str))
                    {
                        count++;
                        Rectangle rectTitle = measureText(str, fontTitle);
                        // Intensity series are handed to NAC with maxItemWidth by reference,
                        // together with the intensity scale settings and the palette, so the width
                        // sum below is skipped for them.
                        if (series is IntensitySeriesBase)
                        {
                            IntensitySeriesBase intensitySeries = series as IntensitySeriesBase;
                            NAC(legendBoxXY, legendBoxXY.m_legendBoxIntensityScale, edgeMarginThickness, measureText, ref maxItemWidth, intensitySeries, intensitySeries.m_palette, intensitySeries.m_strUnitsText, ref rectTitle);
                        }
                        else
                        {
                            // Width is the left margin, plus JK and a margin when checkboxes are
                            // shown, plus 20 and a margin when icons are shown, plus the title and
                            // a trailing margin. Example: margin 4, icons on, checkboxes off,
                            // title 60 gives 4 + 24 + 64 = 92.
                            int width = edgeMarginThickness;
                            if (legendBoxXY.m_bShowCheckboxes)
                            {
                                width += JK + edgeMarginThickness;
                            }
                            if (legendBoxXY.m_bShowIcons)
                            {
                                width += 20 + edgeMarginThickness;
                            }
                            width += rectTitle.Width + edgeMarginThickness;
                            if (maxItemWidth < width)
                            {
                                maxItemWidth = width;
                            }
                        }
                    }
                }
                // Each intensity layer in WOB whose text is shown takes one cell; other layer
                // kinds are skipped.
                foreach (PersistentSeriesRenderingLayerBase layerBase in this.m_viewXY.WOB)
                {
                    if (!(layerBase is PersistentSeriesRenderingIntensityLayer))
                    {
                        continue;
                    }
                    PersistentSeriesRenderingIntensityLayer intensityLayer = layerBase as PersistentSeriesRenderingIntensityLayer;
                    if (intensityLayer.m_bShowTextInLegendBox)
                    {
                        count++;
                        Rectangle rectLayerTitle = measureText(intensityLayer.m_titleItem.m_strTitleText, fontTitle);
                        int scaleSizeDim1 = 0;
                        int width = edgeMarginThickness;
                        int valueTextWidth = 0;
                        int minValueTextSize = 0;
                        int maxValueTextSize = 0;
                        // OAC fills the minimum, maximum and value text sizes for the layer's
                        // palette through its ref arguments; any value it leaves unchanged stays
                        // 0.
                        this.OAC(measureText, layerBase, intensityLayer.m_palette, font, ref minValueTextSize, ref maxValueTextSize, ref valueTextWidth);
                        scaleSizeDim1 = legendBoxXY.m_legendBoxIntensityScale.m_iScaleSizeDim1;
                        // With the title on top, the cell is as wide as the wider of the title and
                        // the scale plus value text. Example: scale dimension 100, value text 30,
                        // title 80, margin 4 gives 4 + 130 + 4 = 138.
                        if (legendBoxXY.m_legendBoxIntensityScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
                        {
                            if (legendBoxXY.m_bShowCheckboxes)
                            {
                                // In this case the checkbox part replaces the starting margin
                                // rather than being added to it.
                                width = JK + edgeMarginThickness;
                            }
                            if (rectLayerTitle.Width < (scaleSizeDim1 + valueTextWidth))
                            {
                                width += scaleSizeDim1 + valueTextWidth + edgeMarginThickness;
                            }
                            else
                            {
                                width += rectLayerTitle.Width + edgeMarginThickness;
                            }
                        }
                        else
                        {
                            // With the title not on top, the width is the sum of the title's
                            // height, half of each end value's text size, the scale dimension and
                            // a margin.
                            if (legendBoxXY.m_bShowCheckboxes)
                            {
                                width += JK;
                            }
                            width += rectLayerTitle.Height + (minValueTextSize / 2) + scaleSizeDim1 + (maxValueTextSize / 2) + edgeMarginThickness;
                        }
                        if (maxItemWidth < width)
                        {
                            maxItemWidth = width;
                        }
                    }
                }
                // Under SeriesType categorization each type with at least one shown series adds
                // one heading cell. Each loop stops at the first shown series, so the caption is
                // measured once per type and the type's flag is set.
                if (legendBoxXY.m_enumCategorization == LegendBoxCategorization.SeriesType)
                {
                    foreach (FreeformPointLineSeries freeformSeries in this.m_viewXY.m_listFreeformPointLineSeries)
                    {
                        if (freeformSeries.m_bShowInLegendBox)
                        {
                            count++;
                            Rectangle rectCategory = measureText(strTextFreeformPointLineSeries, fontValue);
                            if (rectCategory.Width > maxCategoryWidth)
                            {
                                maxCategoryWidth = rectCategory.Width;
                            }
                            boolHasFreeformPointLineSeries = true;
                            break;
                        }
                    }
                    foreach (PointLineSeries pointLineSeries in this.m_viewXY.m_listPointLineSeries)
                    {
                        if (pointLineSeries.m_bShowInLegendBox)
                        {
                            count++;
                            Rectangle rectCategory = measureText(strTextPointLineSeries, fontValue);
                            if (rectCategory.Width > maxCategoryWidth)
                            {
                                maxCategoryWidth = rectCategory.Width;
                            }
                            boolHasPointLineSeries = true;
                            break;
                        }
                    }
                    foreach (SampleDataSeries sampleDataSeries in this.m_viewXY.m_listSampleDataSeries)
                    {
                        if (sampleDataSeries.m_bShowInLegendBox)
                        {
                            count++;
                            Rectangle rectCategory = measureText(strTextSampleDataSeries, fontValue);
                            if (rectCategory.Width > maxCategoryWidth)
                            {
                                maxCategoryWidth = rectCategory.Width;
                            }
                            boolHasSampleDataSeries = true;
                            break;
                        }
                    }
                    foreach (ConstantLine constantLine in this.m_viewXY.m_listConstantLineSeries)
                    {
                        if (constantLine.m_bShowInLegendBox)
                        {
                            count++;
                            Rectangle rectCategory = measureText(strTextConstantLineSeries, fontValue);
                            if (rectCategory.Width > maxCategoryWidth)
                            {
                                maxCategoryWidth = rectCategory.Width;
                            }
                            boolHasConstantLineSeries = true;
                            break;
                        }
                    }
                    foreach (BarSeries barSeries in this.m_viewXY.m_listBarSeries)
                    {
                        if (barSeries.m_bShowInLegendBox)
                        {
                            count++;
                            Rectangle rectCategory = measureText(strTextBarSeries, fontValue);
                            if (rectCategory.Width > maxCategoryWidth)
                            {
                                maxCategoryWidth = rectCategory.Width;
                            }
                            boolHasBarSeries = true;
                            break;
                        }
                    }
                    foreach (Band band in this.m_viewXY.m_listBands)
                    {
                        if (band.m_bShowInLegendBox)
                        {
                            count++;
                            Rectangle rectCategory = measureText(strTextBandSeries, fontValue);
                            if (rectCategory.Width > maxCategoryWidth)
                            {
                                maxCategoryWidth = rectCategory.Width;
                            }
                            boolHasBand = true;
                            break;
                        }
                    }
                    foreach (AreaSeries areaSeries in this.m_viewXY.m_listAreaSeries)
                    {
                        if (areaSeries.m_bShowInLegendBox)
                        {
                            count++;
                            Rectangle rectCategory = measureText(strTextAreaSeries, fontValue);
                            if (rectCategory.Width > maxCategoryWidth)
                            {
                                maxCategoryWidth = rectCategory.Width;
                            }
                            boolHasArea = true;
                            break;
                        }
                    }
                    foreach (HighLowSeries highLowSeries in this.m_viewXY.m_listHighLowSeries)
                    {
                        if (highLowSeries.m_bShowInLegendBox)
                        {
                            count++;
                            Rectangle rectCategory = measureText(strTextHighLowSeries, fontValue);
                            if (rectCategory.Width > maxCategoryWidth)
                            {
                                maxCategoryWidth = rectCategory.Width;
                            }
                            boolHasHighLow = true;
                            break;
                        }
                    }
                    foreach (IntensityGridSeries intensityGridSeries in this.m_viewXY.m_listIntensityGridSeries)
                    {
                        if (intensityGridSeries.m_bShowInLegendBox)
                        {
                            count++;
                            Rectangle rectCategory = measureText(strTextIntensityGridSeries, fontValue);
                            if (rectCategory.Width > maxCategoryWidth)
                            {
                                maxCategoryWidth = rectCategory.Width;
                            }
                            boolHasIntensityGrid = true;
                            break;
                        }
                    }
                    foreach (IntensityMeshSeries intensityMeshSeries in this.m_viewXY.m_listIntensityMeshSeries)
                    {
                        if (intensityMeshSeries.m_bShowInLegendBox)
                        {
                            count++;
                            Rectangle rectCategory = measureText(strTextIntensityMeshSeries, fontValue);
                            if (rectCategory.Width > maxCategoryWidth)
                            {
                                maxCategoryWidth = rectCategory.Width;
                            }
                            boolHasIntensityMesh = true;
                            break;
                        }
                    }
                    foreach (PolygonSeries polygonSeries in this.m_viewXY.m_listPolygonSeries)
                    {
                        if (polygonSeries.m_bShowInLegendBox)
                        {
                            count++;
                            Rectangle rectCategory = measureText(strTextPolygonSeries, fontValue);
                            if (rectCategory.Width > maxCategoryWidth)
                            {
                                maxCategoryWidth = rectCategory.Width;
                            }
                            boolHasPolygonSeries = true;
                            break;
                        }
                    }
                    // Intensity layers count as one more type when any layer in WOB is an
                    // intensity layer with its text shown.
                    foreach (PersistentSeriesRenderingLayerBase layerBase in this.m_viewXY.WOB)
                    {
                        if ((layerBase is PersistentSeriesRenderingIntensityLayer) && (layerBase as PersistentSeriesRenderingIntensityLayer).m_bShowTextInLegendBox)
                        {
                            count++;
                            Rectangle rectCategory = measureText(strTextIntensityLayer, fontValue);
                            if (rectCategory.Width > maxCategoryWidth)
                            {
                                maxCategoryWidth = rectCategory.Width;
                            }
                            boolHasIntensityLayer = true;
                            break;
                        }
                    }
                }
                else if (legendBoxXY.m_enumCategorization == LegendBoxCategorization.YAxes)
                {
                    // Under YAxes categorization every Y axis adds a heading cell, and the widest
                    // axis title sets maxCategoryWidth.
                    count += this.m_viewXY.m_listYAxes.Count;
                    foreach (AxisY axisY in this.m_viewXY.m_listYAxes)
                    {
                        Rectangle rectCategory = measureText(axisY.m_title.m_strTitleText, fontValue);
                        if (rectCategory.Width > maxCategoryWidth)
                        {
                            maxCategoryWidth = rectCategory.Width;
                        }
                    }
                }
                // All cells share one width: the largest of the incoming width, the widest item,
                // the widest caption and minItemWidth.
                maxLegendColWidth = Math.Max(maxLegendColWidth, maxItemWidth);
                maxLegendColWidth = Math.Max(maxLegendColWidth, maxCategoryWidth);
                maxLegendColWidth = Math.Max(maxLegendColWidth, minItemWidth);
                // By default all cells sit in a single row.
                legendBoxNumColumns = count;
                legendBoxNumRows = 1;
                // Only HorizontalRowSpan wraps, and only when the single row would be wider than
                // QM.
                if ((maxLegendColWidth * count > this.QM) && (legendBoxXY.m_layout == LegendBoxLayout.HorizontalRowSpan))
                {
                    // Rows start as the number of QM-wide strips the row needs, capped at count,
                    // and columns are count over rows, rounded down. Rows then grow until rows ×
                    // columns holds every cell. Example: width 100, count 7, QM 300: rows =
                    // ceil(2.33) = 3 and columns = floor(7 / 3) = 2. Since 2 × 3 = 6 < 7, rows
                    // becomes 4, and 2 × 4 = 8 fits.
                    legendBoxNumRows = (int)Math.Ceiling((double)((float)maxLegendColWidth * (float)count / this.QM));
                    if (legendBoxNumRows > count)
                    {
                        legendBoxNumRows = count;
                    }
                    legendBoxNumColumns = (int)Math.Floor((double)(((float)count) / ((float)legendBoxNumRows)));
                    // Because rows never exceed count after the cap, columns is at least 1 for a
                    // positive count, and each pass raises rows until the product reaches count.
                    while (legendBoxNumColumns > 0)
                    {
                        if ((legendBoxNumColumns * legendBoxNumRows) >= count)
                        {
                            break;
                        }
                        legendBoxNumRows++;
                    }
                }
                return;
            }
            // For vertical layouts, itemsHeight adds one rowHeight per shown series and intensity
            // layer, categoriesHeight adds heading rows, and the row and column counts come from
            // their total.
            int itemsHeight = 0;
            foreach (SeriesBaseXY series in listSeries)
            {
                if (!series.DRB(out str))
                {
                    continue;
                }
                Rectangle rectTitle = measureText(str, fontTitle);
                itemsHeight += rowHeight;
                if (series is IntensitySeriesBase)
                {
                    IntensitySeriesBase intensitySeries = series as IntensitySeriesBase;
                    NAC(legendBoxXY, legendBoxXY.m_legendBoxIntensityScale, edgeMarginThickness, measureText, ref maxItemWidth, intensitySeries, intensitySeries.m_palette, intensitySeries.m_strUnitsText, ref rectTitle);
                    continue;
                }
                // Same parts as the horizontal width, but with no margin after the title. Example:
                // margin 4, icons on, title 60 gives 4 + 60 + 24 = 88.
                int width = edgeMarginThickness;
                width += rectTitle.Width;
                if (legendBoxXY.m_bShowCheckboxes)
                {
                    width += JK + edgeMarginThickness;
                }
                if (legendBoxXY.m_bShowIcons)
                {
                    width += 20 + edgeMarginThickness;
                }
                if (maxItemWidth < width)
                {
                    maxItemWidth = width;
                }
            }
            foreach (PersistentSeriesRenderingLayerBase layerBase in this.m_viewXY.WOB)
            {
                if (!(layerBase is PersistentSeriesRenderingIntensityLayer))
                {
                    continue;
                }
                PersistentSeriesRenderingIntensityLayer intensityLayer = layerBase as PersistentSeriesRenderingIntensityLayer;
                if (intensityLayer.m_bShowTextInLegendBox)
                {
                    itemsHeight += rowHeight;
                    Rectangle rectLayerTitle = measureText(intensityLayer.m_titleItem.m_strTitleText, fontTitle);
                    int scaleSizeDim2 = 0;
                    int width = edgeMarginThickness;
                    int maxValueTextWidth = 0;
                    int minValueTextWidth = 0;
                    int lastValueTextWidth = 0;
                    // The value labels are the palette minimum and each QJB entry's m_dMaxValue.
                    // All are formatted with m_strLegendBoxValuesFormat and measured in the
                    // legend's value font.
                    string strValue = intensityLayer.m_palette.m_dMinValue.ToString(intensityLayer.m_strLegendBoxValuesFormat);
                    Rectangle rectValue = measureText(strValue, font);
                    minValueTextWidth = rectValue.Width;
                    // QJB must hold at least one entry, because entry stepCount - 1 is read after
                    // the loop.
                    int stepCount = intensityLayer.m_palette.QJB.Count;
                    // The loop stops before the last entry, which is measured on its own into
                    // lastValueTextWidth. After the two comparisons below, maxValueTextWidth is
                    // the widest of all the labels, the minimum included.
                    for (int j = 0; j < (stepCount - 1); j++)
                    {
                        rectValue = measureText(intensityLayer.m_palette.QJB[j].m_dMaxValue.ToString(intensityLayer.m_strLegendBoxValuesFormat), font);
                        if (maxValueTextWidth < rectValue.Width)
                        {
                            maxValueTextWidth = rectValue.Width;
                        }
                    }
                    rectValue = measureText(intensityLayer.m_palette.QJB[stepCount - 1].m_dMaxValue.ToString(intensityLayer.m_strLegendBoxValuesFormat), font);
                    lastValueTextWidth = rectValue.Width;
                    if (maxValueTextWidth < minValueTextWidth)
                    {
                        maxValueTextWidth = minValueTextWidth;
                    }
                    if (maxValueTextWidth < lastValueTextWidth)
                    {
                        maxValueTextWidth = lastValueTextWidth;
                    }
                    scaleSizeDim2 = legendBoxXY.m_legendBoxIntensityScale.m_iScaleSizeDim2;
                    // With the title on top, the cell starts with a margin. When checkboxes are
                    // shown it starts instead with the larger of JK and half the minimum label,
                    // plus a margin. One of three widths is then added. Example: margin 4, scale
                    // 20, widest label 40: title 10 gives 20 + 4 + 40 + 4 = 68, title 50 gives 20
                    // + 40 + 4 = 64, and title 90 gives 90 + 4 = 94.
                    if (legendBoxXY.m_legendBoxIntensityScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
                    {
                        if (legendBoxXY.m_bShowCheckboxes)
                        {
                            width = Math.Max(JK, minValueTextWidth / 2) + edgeMarginThickness;
                        }
                        if (rectLayerTitle.Width < scaleSizeDim2)
                        {
                            width += scaleSizeDim2 + edgeMarginThickness + maxValueTextWidth + edgeMarginThickness;
                        }
                        else if (rectLayerTitle.Width < (scaleSizeDim2 + maxValueTextWidth))
                        {
                            width += scaleSizeDim2 + maxValueTextWidth + edgeMarginThickness;
                        }
                        else
                        {
                            width += rectLayerTitle.Width + edgeMarginThickness;
                        }
                    }
                    else
                    {
                        // With the title not on top, the leading part is the largest of the title
                        // height, half the minimum label and, with checkboxes, JK. Example: title
                        // height 14, minimum label 20, no checkboxes, scale 20, widest label 40,
                        // margin 4 gives 4 + 14 + 20 + 4 + 40 + 4 = 86.
                        int titleSize = rectLayerTitle.Height;
                        titleSize = Math.Max(titleSize, minValueTextWidth / 2);
                        if (legendBoxXY.m_bShowCheckboxes)
                        {
                            titleSize = Math.Max(titleSize, JK);
                        }
                        width += titleSize + scaleSizeDim2 + edgeMarginThickness + maxValueTextWidth + edgeMarginThickness;
                    }
                    if (maxItemWidth < width)
                    {
                        maxItemWidth = width;
                    }
                }
            }
            // Heading rows add height only under SeriesType or YAxes categorization; otherwise
            // categoriesHeight stays 0.
            int categoriesHeight = 0;
            if (legendBoxXY.m_enumCategorization == LegendBoxCategorization.SeriesType)
            {
                // These loops match the horizontal branch but count nothing here. Each measures
                // its caption once, at the first shown series, and sets the type flag.
                foreach (FreeformPointLineSeries freeformSeries in this.m_viewXY.m_listFreeformPointLineSeries)
                {
                    if (freeformSeries.m_bShowInLegendBox)
                    {
                        Rectangle rectCategory = measureText(strTextFreeformPointLineSeries, fontValue);
                        if (rectCategory.Width > maxCategoryWidth)
                        {
                            maxCategoryWidth = rectCategory.Width;
                        }
                        boolHasFreeformPointLineSeries = true;
                        break;
                    }
                }
                foreach (PointLineSeries pointLineSeries in this.m_viewXY.m_listPointLineSeries)
                {
                    if (pointLineSeries.m_bShowInLegendBox)
                    {
                        Rectangle rectCategory = measureText(strTextPointLineSeries, fontValue);
                        if (rectCategory.Width > maxCategoryWidth)
                        {
                            maxCategoryWidth = rectCategory.Width;
                        }
                        boolHasPointLineSeries = true;
                        break;
                    }
                }
                foreach (SampleDataSeries sampleDataSeries in this.m_viewXY.m_listSampleDataSeries)
                {
                    if (sampleDataSeries.m_bShowInLegendBox)
                    {
                        Rectangle rectCategory = measureText(strTextSampleDataSeries, fontValue);
                        if (rectCategory.Width > maxCategoryWidth)
                        {
                            maxCategoryWidth = rectCategory.Width;
                        }
                        boolHasSampleDataSeries = true;
                        break;
                    }
                }
                foreach (ConstantLine constantLine in this.m_viewXY.m_listConstantLineSeries)
                {
                    if (constantLine.m_bShowInLegendBox)
                    {
                        Rectangle rectCategory = measureText(strTextConstantLineSeries, fontValue);
                        if (rectCategory.Width > maxCategoryWidth)
                        {
                            maxCategoryWidth = rectCategory.Width;
                        }
                        boolHasConstantLineSeries = true;
                        break;
                    }
                }
                foreach (BarSeries barSeries in this.m_viewXY.m_listBarSeries)
                {
                    if (barSeries.m_bShowInLegendBox)
                    {
                        Rectangle rectCategory = measureText(strTextBarSeries, fontValue);
                        if (rectCategory.Width > maxCategoryWidth)
                        {
                            maxCategoryWidth = rectCategory.Width;
                        }
                        boolHasBarSeries = true;
                        break;
                    }
                }
                foreach (Band band in this.m_viewXY.m_listBands)
                {
                    if (band.m_bShowInLegendBox)
                    {
                        Rectangle rectCategory = measureText(strTextBandSeries, fontValue);
                        if (rectCategory.Width > maxCategoryWidth)
                        {
                            maxCategoryWidth = rectCategory.Width;
                        }
                        boolHasBand = true;
                        break;
                    }
                }
                foreach (AreaSeries areaSeries in this.m_viewXY.m_listAreaSeries)
                {
                    if (areaSeries.m_bShowInLegendBox)
                    {
                        Rectangle rectCategory = measureText(strTextAreaSeries, fontValue);
                        if (rectCategory.Width > maxCategoryWidth)
                        {
                            maxCategoryWidth = rectCategory.Width;
                        }
                        boolHasArea = true;
                        break;
                    }
                }
                foreach (HighLowSeries highLowSeries in this.m_viewXY.m_listHighLowSeries)
                {
                    if (highLowSeries.m_bShowInLegendBox)
                    {
                        Rectangle rectCategory = measureText(strTextHighLowSeries, fontValue);
                        if (rectCategory.Width > maxCategoryWidth)
                        {
                            maxCategoryWidth = rectCategory.Width;
                        }
                        boolHasHighLow = true;
                        break;
                    }
                }
                foreach (IntensityGridSeries intensityGridSeries in this.m_viewXY.m_listIntensityGridSeries)
                {
                    if (intensityGridSeries.m_bShowInLegendBox)
                    {
                        Rectangle rectCategory = measureText(strTextIntensityGridSeries, fontValue);
                        if (rectCategory.Width > maxCategoryWidth)
                        {
                            maxCategoryWidth = rectCategory.Width;
                        }
                        boolHasIntensityGrid = true;
                        break;
                    }
                }
                foreach (IntensityMeshSeries intensityMeshSeries in this.m_viewXY.m_listIntensityMeshSeries)
                {
                    if (intensityMeshSeries.m_bShowInLegendBox)
                    {
                        Rectangle rectCategory = measureText(strTextIntensityMeshSeries, fontValue);
                        if (rectCategory.Width > maxCategoryWidth)
                        {
                            maxCategoryWidth = rectCategory.Width;
                        }
                        boolHasIntensityMesh = true;
                        break;
                    }
                }
                foreach (PolygonSeries polygonSeries in this.m_viewXY.m_listPolygonSeries)
                {
                    if (polygonSeries.m_bShowInLegendBox)
                    {
                        Rectangle rectCategory = measureText(strTextPolygonSeries, fontValue);
                        if (rectCategory.Width > maxCategoryWidth)
                        {
                            maxCategoryWidth = rectCategory.Width;
                        }
                        boolHasPolygonSeries = true;
                        break;
                    }
                }
                foreach (PersistentSeriesRenderingLayerBase layerBase in this.m_viewXY.WOB)
                {
                    if ((layerBase is PersistentSeriesRenderingIntensityLayer) && (layerBase as PersistentSeriesRenderingIntensityLayer).m_bShowTextInLegendBox)
                    {
                        Rectangle rectCategory = measureText(strTextIntensityLayer, fontValue);
                        if (rectCategory.Width > maxCategoryWidth)
                        {
                            maxCategoryWidth = rectCategory.Width;
                        }
                        boolHasIntensityLayer = true;
                        break;
                    }
                }
                // Heading rows are counted from whether each series list holds any entries, and
                // for intensity layers from intensityLayerCount, rather than from the
                // m_bShowInLegendBox checks above.
                if (this.m_viewXY.m_listPointLineSeries.Count > 0)
                {
                    categoriesHeight += rowHeight;
                }
                if (this.m_viewXY.m_listFreeformPointLineSeries.Count > 0)
                {
                    categoriesHeight += rowHeight;
                }
                if (this.m_viewXY.m_listSampleDataSeries.Count > 0)
                {
                    categoriesHeight += rowHeight;
                }
                if (this.m_viewXY.m_listConstantLineSeries.Count > 0)
                {
                    categoriesHeight += rowHeight;
                }
                if (this.m_viewXY.m_listBands.Count > 0)
                {
                    categoriesHeight += rowHeight;
                }
                if (this.m_viewXY.m_listBarSeries.Count > 0)
                {
                    categoriesHeight += rowHeight;
                }
                if (this.m_viewXY.m_listAreaSeries.Count > 0)
                {
                    categoriesHeight += rowHeight;
                }
                if (this.m_viewXY.m_listHighLowSeries.Count > 0)
                {
                    categoriesHeight += rowHeight;
                }
                if (this.m_viewXY.m_listIntensityGridSeries.Count > 0)
                {
                    categoriesHeight += rowHeight;
                }
                if (this.m_viewXY.m_listIntensityMeshSeries.Count > 0)
                {
                    categoriesHeight += rowHeight;
                }
                if (this.m_viewXY.m_listPolygonSeries.Count > 0)
                {
                    categoriesHeight += rowHeight;
                }
                if (intensityLayerCount > 0)
                {
                    categoriesHeight += rowHeight;
                }
            }
            else if (legendBoxXY.m_enumCategorization == LegendBoxCategorization.YAxes)
            {
                foreach (AxisY axisY in this.m_viewXY.m_listYAxes)
                {
                    Rectangle rectCategory = measureText(axisY.m_title.m_strTitleText, fontValue);
                    if (rectCategory.Width > maxCategoryWidth)
                    {
                        maxCategoryWidth = rectCategory.Width;
                    }
                }
                // One heading row per Y axis.
                categoriesHeight += this.m_viewXY.m_listYAxes.Count * rowHeight;
            }
            int totalHeight = itemsHeight + categoriesHeight;
            int checkboxWidth = 0;
            // Category captions get room for a checkbox only when checkboxes are shown and
            // listItemMapping holds at least one object.
            if (legendBoxXY.m_bShowCheckboxes && (0 < listItemMapping.Count))
            {
                checkboxWidth = JK + edgeMarginThickness;
            }
            // As in the horizontal case the width only grows. The checkbox room is added to the
            // caption width alone, since series item widths already include their own JK part.
            maxLegendColWidth = Math.Max(maxLegendColWidth, maxItemWidth);
            maxLegendColWidth = Math.Max(maxLegendColWidth, minItemWidth);
            maxLegendColWidth = Math.Max(maxLegendColWidth, maxCategoryWidth + checkboxWidth);
            // With a single column, rows are the total height over the row height, truncated.
            legendBoxNumRows = (int)((float)totalHeight / (float)rowHeight);
            // Only VerticalColumnSpan wraps, and only when the total height exceeds PM. Outside
            // this branch legendBoxNumColumns is not assigned in vertical layouts, so the caller's
            // value stands.
            if ((totalHeight > this.PM) && (legendBoxXY.m_layout == LegendBoxLayout.VerticalColumnSpan))
            {
                // Columns start as the number of PM-tall strips needed, and rows as the rows that
                // fit in one strip; columns then grow until every row fits. Example: 10 rows of 20
                // (total 200) with PM 90: columns = ceil(2.22) = 3 and rows = (int)(200 / 3 / 20)
                // = 3. Since 3 × 3 = 9 < 10, columns becomes 4, and 4 × 3 = 12 fits.
                legendBoxNumColumns = (int)Math.Ceiling((double)(((float)totalHeight) / ((float)this.PM)));
                legendBoxNumRows = (int)((float)totalHeight / (float)legendBoxNumColumns / rowHeight);
                // When rows comes out as 0, the loop is skipped and the column count is kept as
                // computed.
                while (legendBoxNumRows > 0)
                {
                    if ((legendBoxNumColumns * legendBoxNumRows) >= (totalHeight / rowHeight))
                    {
                        break;
                    }
                    legendBoxNumColumns++;
                }
            }
        }

        /// <summary>
        /// Computes three points for an intensity scale: where the scale starts, and where the
        /// first and second value texts go. The scale length is surfaceLegendBox.m_iScaleSizeDim1
        /// and the thickness is m_iScaleSizeDim2 in both arrangements. The main legend's layout
        /// picks the arrangement, and the title position picks the offsets. iRenderingScaleX is
        /// added to the second text's offsets in every case.
        /// </summary>
        private void CalculateIntensityScaleLayout(LegendBoxBase mainLegendBox, LegendBoxSurfaces surfaceLegendBox, int iMaxTextLength, int iUnitsTitleWidth, int iValueUnitsTitleWidth, int iValueUnitsTitleHeight, int iScaleSizeDim1, int scaleSizeDim2, int valueTextWidth, int valueTextHeight, int extraHeightForCaptions, int unitsTitleHeight, int cScale, int valueUnitsTitleHeight, bool boolHasValue, Font font, int iRenderingScaleX, ZE measureText, ref PointInt ptScaleStart, ref PointInt ptFirstText, ref PointInt ptSecondText)
        {
            LegendBoxLayout mainLegendBoxLayout = mainLegendBox.m_layout;
            int iScaleThickness;
            int iScaleLength;
            // In horizontal main layouts, the second text is placed to the right of the first by
            // the scale length.
            if ((mainLegendBoxLayout == LegendBoxLayout.Horizontal)
                || (mainLegendBoxLayout == LegendBoxLayout.HorizontalRowSpan))
            {
                iScaleThickness = surfaceLegendBox.m_iScaleSizeDim2;
                iScaleLength = surfaceLegendBox.m_iScaleSizeDim1;
                if (surfaceLegendBox.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
                {
                    // With the title on top, the scale starts at (8, 8) and the first text sits
                    // lower, at 12 plus the units title width.
                    ptScaleStart = new PointInt(8, 8);
                    ptFirstText = new PointInt(8, 12);
                    ptFirstText.Y += iUnitsTitleWidth;
                }
                else
                {
                    // With the title not on top, the scale starts at y = valueUnitsTitleHeight -
                    // 4. The first text is placed past the longest label, two gaps of 4 and half a
                    // value text. Example: iMaxTextLength 30 and valueTextWidth 20 give X = 4 + 30
                    // + 4 + 10 = 48.
                    ptScaleStart = new PointInt(4, valueUnitsTitleHeight - 4);
                    ptFirstText = new PointInt(4 + iMaxTextLength + 4 + (valueTextWidth / 2), 8);
                }
                // When a value is shown, both points shift right. The shift is 0x13 when
                // checkboxes are shown and half the value text is narrower than JK; otherwise it
                // is half the value text plus 4.
                if (boolHasValue)
                {
                    if (mainLegendBox.m_bShowCheckboxes)
                    {
                        if ((valueTextWidth / 2) < JK)
                        {
                            ptScaleStart.X += 0x13;
                            ptFirstText.X += 0x13;
                        }
                        else
                        {
                            ptScaleStart.X += (valueTextWidth / 2) + 4;
                            ptFirstText.X += (valueTextWidth / 2) + 4;
                        }
                    }
                    else
                    {
                        ptScaleStart.X += (valueTextWidth / 2) + 4;
                        ptFirstText.X += (valueTextWidth / 2) + 4;
                    }
                    // Example: first text at (48, 8), length 100, rendering offset 1, value text
                    // height 12, thickness 20 gives (48 + 100 + 1 + 6 + 4, 8 + 20 + 4 + 1) = (159,
                    // 33).
                    ptSecondText = new PointInt(ptFirstText.X + iScaleLength + iRenderingScaleX + (valueTextHeight / 2) + 4, ptFirstText.Y + iScaleThickness + 4 + iRenderingScaleX);
                    return;
                }
                // Without a value only the checkbox shifts the points, and the second text stays
                // at the first text's Y.
                if (mainLegendBox.m_bShowCheckboxes)
                {
                    ptScaleStart.X += 0x13;
                    ptFirstText.X += 0x13;
                }
                ptSecondText = new PointInt(ptFirstText.X + iScaleLength + iRenderingScaleX + 4, ptFirstText.Y);
                return;
            }
            // In vertical main layouts, the second text is placed lower than the first by the
            // scale length.
            iScaleLength = surfaceLegendBox.m_iScaleSizeDim1;
            iScaleThickness = surfaceLegendBox.m_iScaleSizeDim2;
            if (surfaceLegendBox.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
            {
                ptScaleStart = new PointInt(4, 12);
                ptFirstText = new PointInt(4, 12);
                // The first text moves down by half the units title height when the units title
                // width is smaller than that and a value is shown; otherwise it moves down by the
                // units title width.
                if ((iUnitsTitleWidth < (unitsTitleHeight / 2))
                    && boolHasValue)
                {
                    ptFirstText.Y += unitsTitleHeight / 2;
                }
                else
                {
                    ptFirstText.Y += iUnitsTitleWidth;
                }
                if (mainLegendBox.m_bShowCheckboxes)
                {
                    // Checkboxes shift both points right by a fixed 0x17.
                    ptScaleStart.X += 0x17;
                    ptFirstText.X += 0x17;
                }
            }
            else
            {
                // The scale's X is 8 plus half the longest label; its Y is set below, once the
                // first text is placed.
                ptScaleStart = new PointInt(8 + (iMaxTextLength / 2), 0);
                ptFirstText = new PointInt(4, 8);
                if (mainLegendBox.m_bShowCheckboxes)
                {
                    // The first text moves past the longest label plus 8. The exception is when
                    // checkboxes are shown and JK is not less than the longest label; then it
                    // moves by 0x17.
                    if (JK < iMaxTextLength)
                    {
                        ptFirstText.X += iMaxTextLength + 8;
                    }
                    else
                    {
                        ptFirstText.X += 0x17;
                    }
                }
                else
                {
                    ptFirstText.X += iMaxTextLength + 8;
                }
                // A units title wider than the scale length pushes the first text down by the
                // difference, and the text is never placed above half the scaleSizeDim2 argument.
                // Example: first text at (42, 8), length 100, units title width 120 puts Y at 28.
                // With scaleSizeDim2 20 the floor of 10 does not apply, and the scale start Y
                // becomes 128.
                if (iScaleLength < iUnitsTitleWidth)
                {
                    ptFirstText.Y += iUnitsTitleWidth - iScaleLength;
                }
                if (ptFirstText.Y < (scaleSizeDim2 / 2))
                {
                    ptFirstText.Y = scaleSizeDim2 / 2;
                }
                // ptScaleStart ends up one scale length below the first text.
                ptScaleStart.Y = ptFirstText.Y + iScaleLength;
            }
            // Both title positions of the vertical arrangement share this step. With a value, the
            // second text moves right by thickness, offset and 4, and down by length, offset, 4
            // and half of extraHeightForCaptions. Without one it moves right only by offset and 4.
            if (boolHasValue)
            {
                ptSecondText = new PointInt(ptFirstText.X + iScaleThickness + iRenderingScaleX + 4, ptFirstText.Y + iScaleLength + iRenderingScaleX + 4 + (extraHeightForCaptions / 2));
            }
            else
            {
                ptSecondText = new PointInt(ptFirstText.X + iRenderingScaleX + 4, ptFirstText.Y + iScaleLength + 4 + iRenderingScaleX);
            }
        }
    }
}
