/*
 * Lays out the XY view's legend box and places its entries in one pass. Row heights come from the
 * legend fonts, and the intensity scales are sized by passing each shown intensity series and
 * intensity layer through MAC, then MJC. LJC then chooses the grid of columns and rows, which
 * gives the box size; JRB is called when that size differs from the last one. The corner comes
 * from QAC or, when BB is set, from absolute coordinates, and is also stored as axis values. Entry
 * texts and their series or layers are collected into two parallel lists in SeriesType, YAxes or
 * rendering order, then placed cell by cell, row-major or column-major, through RZB, QZB or NJC
 * into one render list, while ZOB is saved at the start and restored at the end.
 */
namespace Arction.LightningChartUltimate
{	
	#region Usings

	using System;
	using System.Drawing;
	using System.Collections.Generic;
	using System.Windows.Forms;

	using Arction.LightningChartUltimate.Axes;
	using Arction.LightningChartUltimate.Views.ViewXY;
	using Arction.LightningChartUltimate.SeriesXY;
	using Arction.LightningChartUltimate.Titles;

	#endregion

	public sealed partial class LightningChartUltimate : 
		UserControl,
		IChartNode
	{
		#region Private methods
		
        private void JJC()
        {
            // With no legend box, or a hidden one, the method returns before ZOB is saved and
            // before m_rd.FF runs, so the matching restore and the m_rd.UF call at the end are
            // skipped as well.
            if(m_viewXY.m_legendBox == null || !m_viewXY.m_legendBox.m_bVisible)
                return;
            // A separate copy of ZOB is taken here and written back near the end, so any change
            // made to ZOB by the calls in between does not outlast this method.
            Rectangle prevChartMarginRect = 
                new Rectangle(m_viewXY.ZOB.X, m_viewXY.ZOB.Y, m_viewXY.ZOB.Width, m_viewXY.ZOB.Height);
            m_rd.FF(false);

            LegendBoxXY lb = 
                m_viewXY.m_legendBox;
            int iBorderWidth =
                lb.m_iBorderWidth;

            // legendMargin is the inset from the box edge to the entry grid; with a 1 pixel border
            // it is 5 + 1 = 6, which adds 12 to both the width and the height computed below.
            int BORDER_MARGIN = 5;
            int legendMargin =
                BORDER_MARGIN + iBorderWidth;

            IList<SeriesBaseXY> seriesCollectionOfRenderingOrder =
                m_viewXY.GetAll2DSeries();

            // These suffixes go both to LJC, when the grid is sized, and to KJC, when SeriesType
            // categories are built, so the same texts are used for sizing and for the entries.
            string strDeActivated = " - Deactivated";
            string strInvisible = ", Invisible";
            string strPolygon = ", Polygon";
            string strLines = ", Lines";
            string strPointLines = ", PointLines";
            string strPoints = ", Points";
            string strMesh = ", Mesh";
            string strAreaAndGrid = ", AreaAndGrid";
            string strContour = ", Contour";
            string strScatter = ", Scatter";
            string strIntensityArea = ", IntensityArea";
            string strIntensityGrid = ", IntensityGrid";

            int rowCount = 0;
            int columnCount = 0;

            int titleWidth = 0;
            int titleHeight = 0;

            int scaleHeight = 0;

            int intensityTextWidthExtra = 0;

            PointInt pturVerticalCenterSeriesScale;
            pturVerticalCenterSeriesScale = new PointInt();

            PointInt pturHorizontalCenterSeriesScale;
            pturHorizontalCenterSeriesScale = new PointInt();

            PointInt pturValueLocation;
            pturValueLocation = new PointInt();

            Font titleFont = lb.m_fontSeriesTitle;
            Font categoryFont = lb.m_fontCategory;
            Font unitsFont = lb.m_fontUnitsText;
            Font valueFont = lb.m_fontValueText;

            int legendWidth = 0;
            int legendHeight = 0;

            // The row height starts from the height returned for the sample "A" in the title font;
            // the category font is counted only when categorization is not None.
            int titleStringHeight = 
                m_rd.HI("A", titleFont).Height;

            int categoryStringHeight =
                m_rd.HI("A", categoryFont).Height;

            int rowHeight =
                titleStringHeight;

            if(lb.m_enumCategorization != LegendBoxCategorization.None)            
                rowHeight =
                    Math.Max(titleStringHeight, categoryStringHeight);
            
            // WOB is created empty when null because it is copied and enumerated below without
            // further null checks.
            if(m_viewXY.WOB == null)
                m_viewXY.WOB = new List<PersistentSeriesRenderingLayerBase>();

            // Intensity series come first and WOB layers after them in one list; the same list
            // goes to LJC, and its count also decides whether entries are built at all.
            List<IntensitySeriesBase> intensitySeries = new List<IntensitySeriesBase>(m_viewXY.GetAllIntensitySeries());
            List<object> allItemsForIntensitySeriesLegend = new List<object>(intensitySeries.Count + m_viewXY.WOB.Count);

            allItemsForIntensitySeriesLegend.AddRange(intensitySeries.ToArray());
            allItemsForIntensitySeriesLegend.AddRange(m_viewXY.WOB.ToArray());

            // counterForLayers counts every intensity layer in WOB, including those whose text is
            // hidden from the legend, because it is incremented before the m_bShowTextInLegendBox
            // check; LJC receives the total.
            int counterForLayers = 0;
            
            if(allItemsForIntensitySeriesLegend.Count > 0)
            {
                int intenRowCount =
                    0;
                int intenColumnCount =
                    0;
                int intenTitleWidth =
                    0;
                int intenTitleHeight =
                    0;
                int intenUnitsTextWidth =
                    0;
                int intenTextWidthValues =
                    0;
                int intenTextWidthUnits =
                    0;
                // The scale border counts on both sides, so a 2 pixel scale border adds 4.
                int intensityScaleTotalBorder =
                    lb.m_legendBoxIntensityScale.m_iScaleBorderWidth * 2;

                bool foundBidirectionalPalette =
                    false;
                // Each item that shows in the legend hands its palette, title and units text to
                // MAC, which updates the running counts and sizes through its ref arguments; items
                // that are neither intensity series nor intensity layers, or that are hidden from
                // the legend, add nothing.
                foreach(object seriesOrLayer in allItemsForIntensitySeriesLegend) 
                {
                    ValueRangePalette palette =
                        null;
                    BorderedFilledTitle title =
                        null;
                    string unitsText = 
                        "";

                    if(seriesOrLayer is IntensitySeriesBase)
                    {
                        IntensitySeriesBase intensitySeries1 = 
                            seriesOrLayer as IntensitySeriesBase;

                        if(!intensitySeries1.m_bShowInLegendBox)
                            continue;

                        palette = 
                            intensitySeries1.m_palette;
                        title =
                            intensitySeries1.m_title;
                        unitsText = 
                            intensitySeries1.m_strUnitsText;
                    }
                    else if(seriesOrLayer is PersistentSeriesRenderingIntensityLayer)
                    {
                        counterForLayers +=
                            1;

                        PersistentSeriesRenderingIntensityLayer layer =
                            seriesOrLayer as PersistentSeriesRenderingIntensityLayer;

                        if(!layer.m_bShowTextInLegendBox)
                            continue;

                        palette = 
                            layer.m_palette;
                        title =
                            layer.m_titleItem.LJB;
                        unitsText = 
                            layer.m_strUnitsText;
                    }
                    else
                    {
                        continue;
                    }

                    MAC(lb, lb.m_legendBoxIntensityScale, lb.m_layout, 4, titleFont, unitsFont, valueFont, intensityScaleTotalBorder, seriesOrLayer, palette, title, unitsText, m_rd.HI, ref intenRowCount, ref rowCount, ref intenColumnCount, ref columnCount, ref intenTitleWidth, ref titleWidth, ref intenTitleHeight, ref intenUnitsTextWidth, ref intenTextWidthValues, ref intenTextWidthUnits, ref titleHeight, ref scaleHeight, ref intensityTextWidthExtra);
                    foundBidirectionalPalette = PAC(palette);
                }

                // Once all items are measured, MJC turns the accumulated sizes into the three
                // anchor points that are later passed by ref to RZB and QZB for each intensity
                // entry.
                MJC(lb, lb.m_legendBoxIntensityScale, intenRowCount, rowCount, intenColumnCount, columnCount, intenTitleWidth, titleWidth, intenTitleHeight, intenUnitsTextWidth, intenTextWidthValues, intenTextWidthUnits, titleHeight, scaleHeight, foundBidirectionalPalette, unitsFont, intensityScaleTotalBorder, m_rd.HI, ref pturVerticalCenterSeriesScale, ref pturHorizontalCenterSeriesScale, ref pturValueLocation);
            }

            // These flags are set by LJC through ref and then read by KJC, so KJC sees which
            // categories LJC found.
            bool foundDeactivatedSeries = 
                false;
            bool foundInvisibleSeries = 
                false;
            bool foundPolygonSeries = 
                false;
            bool foundLineSeries = 
                false;
            bool foundPointLineSeries = 
                false;
            bool foundPointSeries = 
                false;
            bool foundMeshSeries = 
                false;
            bool foundAreaAndGridSeries = 
                false;
            bool foundContourSeries = 
                false;
            bool foundScatterSeries = 
                false;
            bool foundIntensityArea = 
                false;
            bool foundIntensityGrid = 
                false;
            
            // A row must be at least 5 + 2 * legendMargin high and tall enough for an intensity
            // scale; with legendMargin 6 the floor is 5 + 12 = 17 pixels.
            rowHeight =
                Math.Max(rowHeight, BORDER_MARGIN + legendMargin*2);
            rowHeight =
                Math.Max(rowHeight, scaleHeight);

            // The grid defaults to one column by one row with a one pixel column width; LJC
            // overwrites all three through ref.
            int legendColumns =
                1;
            int legendRows =
                1;
            int columnWidth =
                1;

            LJC(lb, 4, seriesCollectionOfRenderingOrder, m_rd.HI, strDeActivated, strInvisible, strPolygon, strLines, strPointLines, strPoints, strMesh, strAreaAndGrid, strContour, strScatter, strIntensityArea, strIntensityGrid, titleHeight, titleFont, categoryFont, rowHeight, allItemsForIntensitySeriesLegend, counterForLayers, ref legendColumns, ref legendRows, ref columnWidth, ref foundDeactivatedSeries, ref foundInvisibleSeries, ref foundPolygonSeries, ref foundLineSeries, ref foundPointLineSeries, ref foundPointSeries, ref foundMeshSeries, ref foundAreaAndGridSeries, ref foundContourSeries, ref foundScatterSeries, ref foundIntensityArea, ref foundIntensityGrid);

            // Example: 3 rows of 17 pixels with a 6 pixel margin give 51 + 12 = 63; 2 columns of
            // 120 pixels give 240 + 12 = 252.
            legendHeight = 
                legendRows*rowHeight+2*legendMargin;
            legendWidth =
                legendColumns*columnWidth+2*legendMargin;

            // JRB is called only when the size differs from the last stored size, which is then
            // kept for the next comparison.
            if(legendWidth != m_iPrevLegendBoxWidth || legendHeight != m_iPrevLegendBoxHeight)
            {
                m_viewXY.JRB();

                m_iPrevLegendBoxWidth =
                    legendWidth;
                m_iPrevLegendBoxHeight =
                    legendHeight; 
            }

            // QAC derives the default top-left corner from position, offset, border width, shadow
            // and box size; it is replaced below when BB is set.
            PointInt topLeft = 
                QAC(lb.m_position, lb.m_offset.m_iX, lb.m_offset.m_iY, lb.m_iBorderWidth, lb.m_shadow, legendWidth, legendHeight);

            if(lb.BB) // Using absolute position.
            {
                // The ratios and flags below read m_borderRect before RAC receives it by ref
                // further down, so they use the rectangle it held when this method began.
                topLeft =
                    new PointInt(lb.K + lb.M, lb.L + lb.O);

                // Update coefficients.
                lb.P =
                    lb.m_borderRect.X / (float)(this.QM - m_viewXY.m_iMarginRight);
                // The float cast keeps the fraction; integer division would give 0 for any X or Y
                // smaller than the divisor.
                lb.V =
                    lb.m_borderRect.Y / (float)(this.PM - m_viewXY.m_iMarginBottom);

                // Q and T compare the rectangle's X with the left and right margin edges, and U
                // checks that Y lies between the top and bottom margin edges, with both ends
                // inclusive.
                lb.Q =
                    lb.m_borderRect.X <= m_viewXY.m_iMarginLeft;
                lb.T =
                    (this.QM - m_viewXY.m_iMarginRight) <= lb.m_borderRect.X;
                lb.U =
                    m_viewXY.m_iMarginTop <= lb.m_borderRect.Y && lb.m_borderRect.Y <= (this.PM - m_viewXY.m_iMarginBottom);
            }

            int x = topLeft.X;
            int y = topLeft.Y;

            // Store position as axis values.
            {
                // The corner is also converted to values on the legend's X and Y axes and stored
                // in AB; when the legend has no axis set, the first X or Y axis of the view is
                // used.
                double pointX, pointY;
                AxisX xAxis = lb.CB;
                AxisY yAxis = lb.DB;
                if(xAxis == null)
                    xAxis = m_viewXY.m_listXAxes[0];
                if(yAxis == null)
                    yAxis = m_viewXY.m_listYAxes[0];
                xAxis.CoordToValue(x, out pointX, false);
                yAxis.CoordToValue(y, out pointY);
                lb.AB = new PointDouble2D(pointX, pointY);
            }

            // The fill colors are saved because highlighting overwrites them in place on the
            // legend's fill object; restoring them after use keeps a highlight from being applied
            // on top of the previous one at the next call.
            Color colorCurrentFill = lb.m_fill.m_color;
            Color colorCurrentFillGradient = lb.m_fill.m_colorGradient;
            // Highlighting applies only when C is non-zero: Blink changes only the main color and
            // increments OM, while Simple changes both the main and the gradient color.
            if(lb.C != 0)
            {
                // Highlight.
                if(lb.m_mouseHighlight == MouseOverHighlight.Blink)
                {
                    OM ++;
                    lb.m_fill.m_color = ChartTools.CalcGradient(lb.m_fill.m_color, this.ZL, 50.0);
                }
                else if(lb.m_mouseHighlight == MouseOverHighlight.Simple)
                {
                    lb.m_fill.m_color = ChartTools.G(lb.m_fill.m_color);
                    lb.m_fill.m_colorGradient = ChartTools.G(lb.m_fill.m_colorGradient);
                }
            }

            // RAC and ZYC both run while the fill may hold highlight colors, so the restore must
            // stay after both calls.
            RAC(x, y, legendWidth, legendHeight, legendMargin, ref lb.m_borderRect, lb.m_shadow, lb.m_iBorderWidth, lb.m_colorBorder, lb.m_fill);
            lb.ZYC(x, y, legendWidth, legendHeight);

            lb.m_fill.m_color = colorCurrentFill;
            lb.m_fill.m_colorGradient = colorCurrentFillGradient;

            int titleLeft = 
                0;

            // index walks objectCollectionForIndexes and counterLegendEntriesHelper walks
            // legendEntries; they drift apart because header entries have no object. Example:
            // entries [header, s1, s2] with objects [s1, s2]: the header advances only the entry
            // counter, then s1 and s2 use index 0 and 1.
            int index =
                0;
            List<A.EH> legendEntries =
                new List<A.EH>();

            // Holds the series or layer for each non-header entry in the same order as those
            // entries, so both lists must always be filled together.
            List<object> objectCollectionForIndexes =
                new List<object>();

            int counterLegendEntriesHelper = 
                0;

            // With no 2D series and no intensity items, both entry lists stay empty and the grid
            // loops are skipped.
            if(seriesCollectionOfRenderingOrder.Count > 0 || allItemsForIntensitySeriesLegend.Count > 0)
            {
                string seriesTitleString = "";

                if(lb.m_enumCategorization == LegendBoxCategorization.SeriesType)
                {
                    // In SeriesType mode KJC fills both lists using the suffixes and the flags
                    // that LJC set.
                    KJC(strDeActivated, strInvisible, strPolygon, strLines, strPointLines, strPoints, strMesh, strAreaAndGrid, strContour, strScatter, strIntensityArea, strIntensityGrid, foundDeactivatedSeries, foundInvisibleSeries, foundPolygonSeries, foundLineSeries, foundPointLineSeries, foundPointSeries, foundMeshSeries, foundAreaAndGridSeries, foundContourSeries, foundScatterSeries, foundIntensityArea, foundIntensityGrid, legendEntries, objectCollectionForIndexes);
                }
                else if(lb.m_enumCategorization == LegendBoxCategorization.YAxes)
                {
                    // Redistribute series in sequence of Y axes.
                    foreach(AxisY yAxis in m_viewXY.m_listYAxes)
                    {
                        // A separator entry is added for each Y axis, even one with no series. It
                        // carries no object, and since it starts with '_' the drawing loops
                        // treat it as a category header.
                        legendEntries.Add(new A.EH("_1------" + yAxis.m_title.m_strTitleText, Rectangle.Empty));
                        IList<SeriesBaseXY> seriesCollection = m_viewXY.GetSeriesOfAxisY(yAxis);
                        foreach(SeriesBaseXY seriesXY in seriesCollection)
                        {
                            // Only series for which DRB returns true get an entry, and the title
                            // it gives out becomes the entry text.
                            if(seriesXY.DRB(out seriesTitleString))
                            {
                                legendEntries.Add(new A.EH(seriesTitleString, Rectangle.Empty));
                                objectCollectionForIndexes.Add(seriesXY);
                            }
                        }
                    }

                    // Adding the 2D layer series 
                    foreach(PersistentSeriesRenderingLayerBase layer in m_viewXY.WOB)
                    {
                        // Only intensity layers are listed, and only when m_bShowTextInLegendBox
                        // is set; other WOB layers are ignored.
                        if(layer is PersistentSeriesRenderingIntensityLayer)
                        {
                            PersistentSeriesRenderingIntensityLayer intensityLayer =
                                layer as PersistentSeriesRenderingIntensityLayer;
                            if(intensityLayer.m_bShowTextInLegendBox)
                            {
                                legendEntries.Add(new A.EH(intensityLayer.m_titleItem.m_strTitleText, Rectangle.Empty));
                                objectCollectionForIndexes.Add(layer);
                            }
                        }
                    }
                }
                else
                {
                    // Series in rendering order.
                    foreach(SeriesBaseXY seriesXY in seriesCollectionOfRenderingOrder)
                    {
                        // In this mode no header entries are added: entries follow GetAll2DSeries
                        // order, then WOB order.
                        if(seriesXY.DRB(out seriesTitleString))
                        {
                            legendEntries.Add(new A.EH(seriesTitleString, Rectangle.Empty));
                            objectCollectionForIndexes.Add(seriesXY);
                        }
                    }

                    // Adding the layer series 
                    foreach(PersistentSeriesRenderingLayerBase layer in m_viewXY.WOB)
                    {
                        if(layer is PersistentSeriesRenderingIntensityLayer)
                        {
                            PersistentSeriesRenderingIntensityLayer intensityLayer =
                                layer as PersistentSeriesRenderingIntensityLayer;
                            if(intensityLayer.m_bShowTextInLegendBox)
                            {
                                legendEntries.Add(new A.EH(intensityLayer.m_titleItem.m_strTitleText, Rectangle.Empty));
                                objectCollectionForIndexes.Add(layer);
                            }
                        }
                    }
                }

                #region Vertical layout
                // Vertical and HorizontalRowSpan fill the grid row by row, with a as the row and b
                // as the column; with 2 columns the third entry goes to row 1, column 0.
                if(lb.m_layout == 
                    LegendBoxLayout.Vertical ||
                    lb.m_layout == 
                    LegendBoxLayout.HorizontalRowSpan)
                {
                    List<A.GH> renderList =
                        new List<A.GH>();

                    // A break ends only the inner loop; each later pass of the outer loop hits the
                    // same check at once, so no more entries are placed.
                    for(int a = 0; a < legendRows; a++)
                    {
                        for(int b = 0; b < legendColumns; b++)
                        {
                            if(counterLegendEntriesHelper >= legendEntries.Count || 
                                index >= objectCollectionForIndexes.Count)
                                break;

                            bool breakToContinue;

                            // An entry whose text starts with '_' is a category header: it takes a
                            // grid cell and uses the category font and color, but consumes no
                            // object.
                            if(legendEntries[counterLegendEntriesHelper].A != null && 
                                legendEntries[counterLegendEntriesHelper].A.Length > 0 && 
                                legendEntries[counterLegendEntriesHelper].A[0] == '_')
                            {
                                breakToContinue =
                                    false;

                                // Legend category.
                                string preparedCategoryString = 
                                    legendEntries[counterLegendEntriesHelper].A.Substring(1,legendEntries[counterLegendEntriesHelper].A.Length-1);
                            
                                // The header text loses its leading '_' and is placed at the
                                // cell's top-left corner, margin included.
                                renderList.Add(
                                    new A.GH(
                                    lb, 
                                    null,
                                    preparedCategoryString,
                                    new PointFloat((float)(legendMargin + b*columnWidth + x), (float)(legendMargin + a*rowHeight + y)),
                                    categoryFont,
                                    lb.m_colorCategory,
                                    Alignment.Far,
                                    Alignment.Far,
                                    0,
                                    ref legendEntries[counterLegendEntriesHelper].B));
                            }
                            else
                            {
                                breakToContinue =
                                    true;

                                object seriesOrLayer = 
                                    objectCollectionForIndexes[index];

                                Color titleColor =
                                    lb.m_colorSeriesTitle;
                                // With m_bUseSeriesTitlesColors set, series take their color from
                                // QQB and intensity layers take their title item color; anything
                                // else keeps m_colorSeriesTitle.
                                if(lb.m_bUseSeriesTitlesColors)
                                {
                                    if(seriesOrLayer is SeriesBaseXY)
                                        titleColor =
                                            (seriesOrLayer as SeriesBaseXY).QQB();
                                    else if(seriesOrLayer is PersistentSeriesRenderingIntensityLayer)
                                        titleColor =
                                            (seriesOrLayer as PersistentSeriesRenderingIntensityLayer).m_titleItem.m_color;
                                }

                                // topLeftCheckboxY is 4 pixels below the row top, and
                                // titleLeftCheckboxY centers the title text in the row. Example:
                                // rowHeight 17 and titleStringHeight 13 give 8 - 6 = 2 pixels
                                // below the row top.
                                int topLeftCheckboxY =
                                    y + legendMargin + a * rowHeight+4;
                                int titleLeftCheckboxY =
                                    y + legendMargin + a * rowHeight + rowHeight / 2 - titleStringHeight / 2;

                                titleLeft =
                                    x + legendMargin + b * columnWidth;

                                int localTopLeftCheckboxX =
                                    titleLeft;
                                int localTitleLeftCheckboxX =
                                    titleLeft;

                                // With checkboxes shown, the title moves right by JK plus a 4
                                // pixel gap, while the two local X values keep the cell's left
                                // edge.
                                if(lb.m_bShowCheckboxes)
                                    titleLeft =
                                        localTopLeftCheckboxX + JK + 4;
                                
                                if(seriesOrLayer is IntensityGridSeries || seriesOrLayer is IntensityMeshSeries)
                                {
                                    // Legend entry for an intensity series.
                                    IntensitySeriesBase intensity =
                                        seriesOrLayer as IntensitySeriesBase;

                                    // The eighth argument cancels the centering exactly, so RZB
                                    // receives the row top y + legendMargin + a * rowHeight, while
                                    // the first two arguments give the cell corner without
                                    // legendMargin.
                                    RZB(
                                        x + b*columnWidth,
                                        y + a*rowHeight,
                                        localTopLeftCheckboxX,
                                        topLeftCheckboxY,
                                        intensity,
                                        titleFont,
                                        titleLeft,
                                        titleLeftCheckboxY - rowHeight/2 + titleStringHeight/2,
                                        intensity.m_bVisible,
                                        intensity.m_bShowInLegendBox,
                                        intensity.m_contourLineStyle.m_fWidth,
                                        intensity.m_toneColor,
                                        IntensityMeshSeries.LXC(intensity),
                                        intensity.m_title,
                                        intensity.m_palette,
                                        intensity.m_strLegendBoxValuesFormat,
                                        intensity.m_strUnitsText,
                                        4, 
                                        intensityTextWidthExtra,
                                        ref pturVerticalCenterSeriesScale,
                                        ref pturHorizontalCenterSeriesScale,
                                        ref pturValueLocation,
                                        legendEntries,
                                        renderList,
                                        lb);
                                }
                                else if(seriesOrLayer is PersistentSeriesRenderingIntensityLayer)
                                {
                                    // Legend entry for an intensity layer.
                                    PersistentSeriesRenderingIntensityLayer intensityLayer =
                                        seriesOrLayer as PersistentSeriesRenderingIntensityLayer;

                                    // For a layer, the slots a series fills from its own
                                    // visibility, contour width, tone color and fill style receive
                                    // true, 0, Color.White and SurfaceFillStyle.Paletted.
                                    RZB(
                                        x + b*columnWidth,
                                        y + a*rowHeight,
                                        localTopLeftCheckboxX,
                                        topLeftCheckboxY,
                                        intensityLayer,
                                        titleFont,
                                        titleLeft,
                                        titleLeftCheckboxY - rowHeight/2 + titleStringHeight/2,
                                        true,
                                        intensityLayer.m_bShowTextInLegendBox,
                                        0,
                                        Color.White,
                                        SurfaceFillStyle.Paletted,
                                        intensityLayer.m_titleItem.LJB,
                                        intensityLayer.m_palette,
                                        intensityLayer.m_strLegendBoxValuesFormat,
                                        intensityLayer.m_strUnitsText,
                                        4, 
                                        intensityTextWidthExtra,
                                        ref pturVerticalCenterSeriesScale,
                                        ref pturHorizontalCenterSeriesScale,
                                        ref pturValueLocation,
                                        legendEntries,
                                        renderList,
                                        lb);
                                }
                                else
                                {
                                    // Legend entry for an ordinary series.
                                    // Icon.
                                    if(lb.m_bShowIcons)
                                    {
                                        // With icons shown, localTitleLeftCheckboxX marks where
                                        // the icon starts, after any checkbox, and the title moves
                                        // right by 20 plus a 4 pixel gap; the 20 matches the two
                                        // 20 values passed to NJC.
                                        localTitleLeftCheckboxX =
                                            titleLeft;
                                        titleLeft =
                                            localTitleLeftCheckboxX + 20 + 4;
                                    }     
                                    SeriesBaseXY seriesBaseXY =
                                        seriesOrLayer as SeriesBaseXY;

                                    // The checkbox Y comes to row top + 4 + rowHeight/2 - 7 - 4,
                                    // that is, row top + rowHeight/2 - 7; in this layout the title
                                    // X is also moved 2 pixels left.
                                    NJC(lb, seriesBaseXY, legendEntries[counterLegendEntriesHelper].A, titleColor, titleFont, localTopLeftCheckboxX, topLeftCheckboxY + rowHeight/2 - 7 - 4, JK, localTitleLeftCheckboxX, y + legendMargin + a * rowHeight + rowHeight / 2, 20, 20, titleLeft - 2, titleLeftCheckboxY, lb.m_bShowCheckboxes, ref renderList);
                                }
                            }

                            // Only entries that consumed an object advance index, which keeps it
                            // aligned with objectCollectionForIndexes.
                            if(breakToContinue)
                                index += 1;
                            counterLegendEntriesHelper += 1;
                        }
                    }
                    // The whole render list, including items added by RZB and NJC, goes to SI
                    // once, after the grid is filled.
                    m_rd.SI(renderList);
                }
                #endregion
                #region Horizontal layout
                else
                {
                    // Horizontal layout fills the grid column by column, with a as the column and
                    // b as the row; with 3 rows the fourth entry goes to column 1, row 0.
                    List<A.GH> renderList = 
                        new List<A.GH>();
                    // Horizontal layout.
                    for(int a = 0; a < legendColumns; a ++)
                    {
                        for(int b = 0; b < legendRows; b ++)
                        {
                            if(counterLegendEntriesHelper >= legendEntries.Count || 
                                index >= objectCollectionForIndexes.Count)
                                break;

                            bool breakToContinue;

                            if(legendEntries[counterLegendEntriesHelper].A != null && 
                                legendEntries[counterLegendEntriesHelper].A.Length > 0 && 
                                legendEntries[counterLegendEntriesHelper].A[0] == '_')
                            {
                                breakToContinue =
                                    false;

                                // Legend category.
                                string preparedCategoryString = 
                                    legendEntries[counterLegendEntriesHelper].A.Substring(1,legendEntries[counterLegendEntriesHelper].A.Length-1);
                            
                                renderList.Add(new A.GH(
                                    lb, 
                                    null,
                                    preparedCategoryString,
                                    new PointFloat(
                                    (float)(legendMargin + a*columnWidth + x),
                                    (float)(legendMargin + b*rowHeight + y)),
                                    categoryFont,
                                    lb.m_colorCategory,
                                    Alignment.Far,
                                    Alignment.Far,
                                    0,
                                    ref legendEntries[counterLegendEntriesHelper].B));
                            }
                            else
                            {
                                // Legend series entry.
                                object seriesOrLayer = 
                                    objectCollectionForIndexes[index];

                                breakToContinue =
                                    true;

                                Color titleColor =
                                    lb.m_colorSeriesTitle;
                                // In this layout only SeriesBaseXY entries take their own title
                                // color; intensity layers keep m_colorSeriesTitle.
                                if(lb.m_bUseSeriesTitlesColors && seriesOrLayer is SeriesBaseXY)
                                {
                                    titleColor =
                                        (seriesOrLayer as SeriesBaseXY).QQB();
                                }

                                // Unlike the vertical layout, topLeftCheckboxY here is the row top
                                // itself, with no 4 pixel offset.
                                int topLeftCheckboxY =
                                    y + legendMargin + b * rowHeight;

                                titleLeft =
                                    legendMargin + a * columnWidth + x;

                                int titleLeftCheckboxY =
                                    legendMargin + b * rowHeight + y + rowHeight / 2 - titleStringHeight / 2; 

                                int localTopLeftCheckboxX =
                                    titleLeft;
                                int localTitleLeftCheckboxX =
                                    titleLeft;

                                if(lb.m_bShowCheckboxes)
                                    titleLeft =
                                        localTopLeftCheckboxX + JK + 4;

                                if(seriesOrLayer is IntensityGridSeries || seriesOrLayer is IntensityMeshSeries)
                                {
                                    IntensitySeriesBase intensity =
                                        seriesOrLayer as IntensitySeriesBase;

                                    // QZB gets the cell corner without legendMargin, the intensity
                                    // item, rowCount accumulated by MAC, false, and the anchor
                                    // points that MJC set.
                                    QZB(
                                        x + a*columnWidth,
                                        y + b*rowHeight,
                                        intensity,
                                        titleFont,
                                        rowCount,
                                        false,
                                        localTopLeftCheckboxX,
                                        topLeftCheckboxY,
                                        intensity.m_bVisible,
                                        intensity.m_bShowInLegendBox,
                                        intensity.m_contourLineStyle.m_fWidth,
                                        intensity.m_toneColor,
                                        IntensityMeshSeries.LXC(intensity),
                                        intensity.m_title,
                                        intensity.m_palette,
                                        intensity.m_strUnitsText,
                                        4, 
                                        intensityTextWidthExtra,
                                        ref pturVerticalCenterSeriesScale,
                                        ref pturHorizontalCenterSeriesScale,
                                        ref pturValueLocation,
                                        legendEntries,
                                        renderList,
                                        lb);
                                } 
                                else if(seriesOrLayer is PersistentSeriesRenderingIntensityLayer)
                                {                                                            
                                    PersistentSeriesRenderingIntensityLayer intensityLayer =
                                        seriesOrLayer as PersistentSeriesRenderingIntensityLayer;

                                    // The layer passes the same fixed visibility, contour width,
                                    // tone color and fill style values as in the vertical layout.
                                    QZB(
                                        x + a*columnWidth,
                                        y + b*rowHeight,
                                        intensityLayer,
                                        titleFont,
                                        rowCount,
                                        false,
                                        localTopLeftCheckboxX,
                                        topLeftCheckboxY,
                                        true,
                                        intensityLayer.m_bShowTextInLegendBox,
                                        0,
                                        Color.White,
                                        SurfaceFillStyle.Paletted,
                                        intensityLayer.m_titleItem.LJB,
                                        intensityLayer.m_palette,
                                        intensityLayer.m_strUnitsText,
                                        4, 
                                        intensityTextWidthExtra,
                                        ref pturVerticalCenterSeriesScale,
                                        ref pturHorizontalCenterSeriesScale,
                                        ref pturValueLocation,
                                        legendEntries,
                                        renderList,
                                        lb);
                                }
                                else
                                {
                                    // Ordinary series.
                                    // Icon.
                                    if(lb.m_bShowIcons)
                                    {
                                        localTitleLeftCheckboxX =
                                            titleLeft;
                                        titleLeft = 
                                            localTitleLeftCheckboxX + 20 + 4;
                                    }
                                    SeriesBaseXY seriesBaseXY =
                                        seriesOrLayer as SeriesBaseXY;

                                    // topLeftCheckboxY + rowHeight/2 - 7 yields the same checkbox
                                    // Y as the vertical layout, and here the title X is passed
                                    // unshifted.
                                    NJC(lb, seriesBaseXY, legendEntries[counterLegendEntriesHelper].A, titleColor, titleFont, localTopLeftCheckboxX, topLeftCheckboxY + rowHeight/2 - 7, JK, localTitleLeftCheckboxX, y + legendMargin + b * rowHeight + rowHeight / 2, 20, 20, titleLeft, titleLeftCheckboxY, lb.m_bShowCheckboxes, ref renderList);
                                }
                            }

                            if(breakToContinue)
                                index += 1;
                            counterLegendEntriesHelper += 1;
                        }
                    }
                    // As in the vertical layout, all collected items go to SI in a single call
                    // after both loops end.
                    m_rd.SI(renderList);
                }
                #endregion
            }

            // Restoring ZOB and the m_rd.UF call run on every path past the early return, whether
            // or not any entries were built.
            m_viewXY.ZOB = prevChartMarginRect;
            m_rd.UF(Rectangle.Empty);
        }

		#endregion
	}
}
