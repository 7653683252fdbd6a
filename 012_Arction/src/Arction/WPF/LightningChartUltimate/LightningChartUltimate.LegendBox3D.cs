/*
 * Draws the 3D view's legend box as a flat overlay. It first measures fonts, surface color scales
 * and series titles to choose a cell width, a row height and a grid of rows and columns for the
 * current layout. Then it places and fills the box and walks a list of labels, series and category
 * headers to build text items, icons and surface scales cell by cell, drawing all text in one
 * final call. Sizing helpers share many local accumulators passed by ref, and the scale layout
 * computed during sizing is reused by every surface drawing call. Z-buffering, shade mode, drawing
 * limits and the box fill colours are changed only for the duration of the call and restored
 * afterwards.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using Arction.WPF.LightningChartUltimate.Series3D;
using Arction.WPF.LightningChartUltimate.Titles;
using Arction.WPF.LightningChartUltimate.Views;
using Arction.WPF.LightningChartUltimate.Views.View3D;

namespace Arction.WPF.LightningChartUltimate
{
    public sealed partial class LightningChartUltimate
    {
        #region DrawLegendBox3D
        /// <summary>
        /// Builds and draws the whole legend in one pass; every measurement is redone on each call,
        /// so changes to fonts, titles or series visibility take effect on the next redraw without
        /// any cached state here.
        /// </summary>
        private void DrawLegendBox3D()
        {
            // Returns before any render state is touched, so this path needs no restoring; the
            // rest of the method assumes a renderer and a visible legend box exist.
            if (this.m_rd == null || this.m_view3D.m_legendBox3D == null || !this.m_view3D.m_legendBox3D.m_bVisible)
                return;

            // Depth testing is turned off so the legend overlay is drawn on top of whatever 3D
            // geometry has already been rendered; it is switched back on as the last step.
            m_rd.EnableZBuffering(false);

            // With flat shading active for the scene, the shade mode is switched to Gouraud while
            // the legend is drawn and set back to Flat at the end, so the scene keeps its own
            // shading.
            if (this.m_view3D.m_bUseFlatShading)
                m_rd.D3DDevice.SetRenderState(SharpDX.Direct3D9.RenderState.ShadeMode, SharpDX.Direct3D9.ShadeMode.Gouraud);

            // The surface-only list drives color scale sizing, while the full list drives item
            // counting and, when not categorized, the drawing order.
            List<SurfaceSeries3DBase> series3DSurfaceList = this.m_view3D.GetAll3DSurfaceSeries();
            List<SeriesBase3D> series3DList = this.m_view3D.GetAll3DSeries();

            //Calc size of legend box
            int sizeX = 0;
            int sizeY = 0;

            // Width of one legend cell; every column uses this same width, so the widest label
            // decides the width of all columns.
            int itemWidth = 0;

            // Rows start at zero so that, with no 3D series at all, the drawing loops below never
            // run.
            int iNumOfRows = 0;
            int iNumOfColumns = 1;

            // Height of the series title font measured on a fixed sample string, so it does not
            // depend on the actual title texts.
            int iTextHeight = 0;
            // Row height for the whole grid; it grows from the text height through several
            // Math.Max floors below.
            int iSeriesTitleTextHeight = 0;
            int iCategoryTitleTextHeight = 0;

            // Per-series-type sketch sizes filled in by the sizing helpers through ref parameters;
            // the point-line values also seed the row height and cell width.
            int iSizeXPointLine = 0;
            int iSizeYPointLine = 0;
            int iSizeXBar = 0;
            int iSizeYBar = 0;
            int iSizeXWaterfall = 0;
            int iSizeYWaterfall = 0;
            int iSizeXSurfaceGrid = 0;
            int iSizeYSurfaceGrid = 0;
            int iSizeXSurfaceMesh = 0;
            int iSizeYSurfaceMesh = 0;

            // Top-left corner and size of the legend box in pixels, fixed once the grid is known.
            int legendBoxTopLeftX = 0;
            int legendBoxTopLeftY = 0;
            int boxSizeX = 0;
            int boxSizeY = 0;

            // Width of one surface scale compartment, produced while sizing surface series and
            // passed unchanged to each surface drawing call.
            int compartmentWidth = 0;

            // Layout of the color scales, written by LegendBox3DSizeSurfaceScale and then passed
            // by ref into every surface drawing call, so scale placement is shared across items.
            PointInt scaleLayoutPos = new PointInt();
            PointInt scaleLayoutSize = new PointInt();
            PointInt scaleLayoutOffset = new PointInt();

            // Each of the four fonts is built lazily: if its platform font object is null it is
            // refreshed first, so the locals below are never read before creation.
            LegendBox3D legendBox3D = m_view3D.m_legendBox3D;
            if (legendBox3D.m_fontSeriesTitle.m_fontWinforms == null)
                legendBox3D.m_fontSeriesTitle.RefreshDotNetFont();
            System.Drawing.Font seriesTitleFont = legendBox3D.m_fontSeriesTitle.m_fontWinforms;

            if (legendBox3D.m_fontCategory.m_fontWinforms == null)
                legendBox3D.m_fontCategory.RefreshDotNetFont();
            System.Drawing.Font categoryTitleFont = legendBox3D.m_fontCategory.m_fontWinforms;

            if (legendBox3D.m_fontUnitsText.m_fontWinforms == null)
                legendBox3D.m_fontUnitsText.RefreshDotNetFont();
            System.Drawing.Font unitsFont = legendBox3D.m_fontUnitsText.m_fontWinforms;

            if (legendBox3D.m_fontValueText.m_fontWinforms == null)
                legendBox3D.m_fontValueText.RefreshDotNetFont();
            System.Drawing.Font valueFont = legendBox3D.m_fontValueText.m_fontWinforms;



            // Smallest sketch size; its height sets a floor for the row height and its width and
            // height are passed as the icon size for point-line and bar items.
            System.Drawing.Size MINIMUM_SIZE_SKETCH_WIDTH = new System.Drawing.Size(16, 16);

            // The same sample string is measured with the series title font; this value also
            // positions checkboxes and offsets surface items.
            iTextHeight = m_rd.MeasureString(Strings.I(24296), seriesTitleFont).Height;
            iSeriesTitleTextHeight = iTextHeight;

            // The category font only affects row height when categorization is on; with it off,
            // category headers are never produced.
            if (legendBox3D.m_enumCategorization != LegendBox3DCategorization.Off)
            {
                iCategoryTitleTextHeight = m_rd.MeasureString(Strings.I(24296), categoryTitleFont).Height;
                iSeriesTitleTextHeight = Math.Max(iSeriesTitleTextHeight, iCategoryTitleTextHeight);
            }

            // Ensures the legend box and its sub-nodes are linked to this view before any sizing
            // helper reads them.
            if (legendBox3D.Owner == null || legendBox3D.ParentView == null)
                legendBox3D.SetSubNodeOwners(this.m_view3D);


            // Color scale sizing runs only when surface series exist; otherwise the scale layout
            // stays at its default zero points.
            if (series3DSurfaceList.Count > 0)
            {
                // Border width is doubled because it is taken on both the left and right of a
                // scale.
                int colorScaleBorderWidth = legendBox3D.m_legendBoxSurfaceScale.m_iScaleBorderWidth * 2; // from left and from right
                // Set from the palette of each sized surface series; since it is reassigned every
                // iteration, the value passed on is that of the last series sized.
                bool bIsThereScaleWithVertincalText = false;

                foreach (SurfaceSeries3DBase series3DSurface in series3DSurfaceList)
                {
                    // Series hidden from the legend or without surface plot options contribute
                    // nothing to the scale size.
                    if (series3DSurface.m_bShowInLegendBox && series3DSurface.m_surfacePlotOptions != null)
                    {
                        BorderedFilledTitle title = null;
                        ValueRangePalette palette = null;
                        string labelUnits = "";

                        // Title, palette and units text are read from the concrete series type; a
                        // surface subtype not listed here leaves title and palette null and units
                        // empty.
                        if (series3DSurface is WaterfallSeries3D)
                        {
                            WaterfallSeries3D wflsSeries = series3DSurface as WaterfallSeries3D;
                            title = wflsSeries.m_title;
                            palette = wflsSeries.m_palette;
                            labelUnits = wflsSeries.m_surfacePlotOptions.m_units.m_strTitleText;
                        }
                        else if (series3DSurface is SurfaceGridSeries3D)
                        {
                            SurfaceGridSeries3D gridSeries = series3DSurface as SurfaceGridSeries3D;
                            title = gridSeries.m_title;
                            palette = gridSeries.m_palette;
                            labelUnits = gridSeries.m_surfacePlotOptions.m_units.m_strTitleText;
                        }
                        else if (series3DSurface is SurfaceMeshSeries3D)
                        {
                            SurfaceMeshSeries3D meshSeries = series3DSurface as SurfaceMeshSeries3D;
                            title = meshSeries.m_title;
                            palette = meshSeries.m_palette;
                            labelUnits = meshSeries.m_surfacePlotOptions.m_units.m_strTitleText;
                        }

                        // Grows sizeX, sizeY, the per-type sketch sizes and the compartment width
                        // to fit this series' scale; the literal 4 is the unit text offset passed
                        // through.
                        this.LegendBox3DSizeEachSurfaceSeries(
                            this.m_view3D.m_legendBox3D,
                            this.m_view3D.m_legendBox3D.m_legendBoxSurfaceScale,
                            legendBox3D.m_layout,
                            4, // fUnitOffset
                            seriesTitleFont,
                            unitsFont,
                            valueFont,
                            colorScaleBorderWidth,
                            series3DSurface,
                            palette,
                            title,
                            labelUnits,
                            new MeasureStringHandler(this.m_rd.MeasureString),
                            ref sizeX,
                            ref sizeY,
                            ref iSizeXSurfaceGrid,
                            ref iSizeXSurfaceMesh,
                            ref iSizeXWaterfall,
                            ref iSizeYSurfaceGrid,
                            ref iSizeYSurfaceMesh,
                            ref iSizeYWaterfall,
                            ref iSizeXBar,
                            ref iSizeYBar,
                            ref iSizeXPointLine,
                            ref iSizeYPointLine,
                            ref compartmentWidth);

                        // Asks whether this palette's scale needs vertically drawn text, which
                        // changes how the combined scale layout is computed.
                        bIsThereScaleWithVertincalText = this.LegendBox3DScaleHasVerticalText(palette);
                    }
                }

                // Runs once after all surface series are sized and turns the accumulated sizes
                // into the shared position, size and offset of the scale area.
                this.LegendBox3DSizeSurfaceScale(
                    this.m_view3D.m_legendBox3D,
                    this.m_view3D.m_legendBox3D.m_legendBoxSurfaceScale,
                    sizeX,
                    sizeY,
                    iSizeXSurfaceGrid,
                    iSizeXSurfaceMesh,
                    iSizeXWaterfall,
                    iSizeYSurfaceGrid,
                    iSizeYSurfaceMesh,
                    iSizeYWaterfall,
                    iSizeXBar,
                    iSizeYBar,
                    iSizeXPointLine,
                    iSizeYPointLine,
                    bIsThereScaleWithVertincalText,
                    unitsFont,
                    colorScaleBorderWidth,
                    new MeasureStringHandler(this.m_rd.MeasureString),
                    ref scaleLayoutPos,
                    ref scaleLayoutSize,
                    ref scaleLayoutOffset);
            }

            // All item layout and drawing lives inside this block, so an empty series list
            // produces no box at all.
            if (series3DList.Count > 0)
            {
                // Each flag becomes true when at least one series of that type is shown, and
                // controls both a header row and a header label.
                bool bCategoryPointLine = false;
                bool bCategoryBar = false;
                bool bCategoryWaterfall = false;
                bool bCategorySurfaceGrid = false;
                bool bCategorySurfaceMesh = false;

                // The typed series lists are iterated during categorization, so they are refreshed
                // first when the view reports them stale.
                if (this.m_view3D.NeedsSeriesListUpdate())
                    m_view3D.UpdateSeriesLists();

                // Padding of 5 pixels plus the user border width, applied on each side of the box
                // and used as the inner offset of every cell.
                int iBorderWidth = 5 + legendBox3D.m_iBorderWidth;
                iNumOfRows = 1;

                // Row height is at least the sketch height plus padding on both sides; for example
                // a border of 1 gives a padding of 6 and a floor of 16 + 12 = 28, which beats a
                // 15-pixel text height.
                iSeriesTitleTextHeight = Math.Max(iSeriesTitleTextHeight, MINIMUM_SIZE_SKETCH_WIDTH.Height + iBorderWidth * 2);
                // Rows must also be tall enough for the point-line sketch measured during surface
                // sizing.
                iSeriesTitleTextHeight = Math.Max(iSeriesTitleTextHeight, iSizeYPointLine);

                // Defaults for a single column whose width is the point-line sketch width,
                // overwritten by both layout branches below.
                iNumOfColumns = 1;
                itemWidth = iSizeXPointLine;

                // Category names are fetched once and reused for measuring the header widths and
                // building the header labels.
                string ctPointLine = Strings.I(25488);
                string ctBar = Strings.I(25467);
                string ctWaterfall = Strings.I(25434);
                string ctSurfaceGrid = Strings.I(25523);
                string ctSurfaceMesh = Strings.I(25562);

                // Widest series label cell seen so far, seeded with the point-line sketch width
                // and raised by UpdateLegendBox3DSizeItemWidth.
                int lngCatTxtSerLabelMaxWidth = iSizeXPointLine;
                // Height of the most recently measured title, written by the helper; the vertical
                // branch uses it to size each row.
                int titleHeight = 0;
                // Widest category header text, compared against series labels to give the final
                // cell width.
                int titleWidth = iSizeXPointLine;

                int titleMaxWidthPointLine = 0;
                int titleMaxWidthWaterfall = 0;

                // Horizontal layouts treat every shown series and every category header as one
                // column of a single row, optionally wrapped into more rows.
                if (legendBox3D.m_layout == LegendBoxLayout.Horizontal || legendBox3D.m_layout == LegendBoxLayout.HorizontalRowSpan)
                {
                    // Number of cells needed: one per shown series plus one per category header.
                    int titleTxtsCount = 0;

                    // The title object is chosen by runtime type and only measured when the series
                    // is shown in the legend.
                    foreach (SeriesBase3D series in series3DList)
                    {
                        SeriesTitle3DBase title = null;
                        if (series is SurfaceSeries3DBase)
                        {
                            title = (series as SurfaceSeries3DBase).m_title;
                        }
                        else if (series is BarSeries3D)
                        {
                            title = (series as BarSeries3D).m_title;
                        }
                        else if (series is PointLineSeries3D)
                        {
                            title = (series as PointLineSeries3D).m_title;
                        }
                        if (series.m_bShowInLegendBox)
                        {
                            titleTxtsCount++;
                            System.Drawing.Rectangle titleSize = m_rd.MeasureString(title.m_strTitleText, seriesTitleFont);

                            // Updates the widest label width, the title height and the per-type
                            // widths and heights from this title's measured size.
                            UpdateLegendBox3DSizeItemWidth(legendBox3D, ref lngCatTxtSerLabelMaxWidth, ref titleHeight, ref titleMaxWidthPointLine, ref titleMaxWidthWaterfall, ref iSizeYSurfaceMesh, ref iSizeYWaterfall, ref iSizeYSurfaceGrid, ref iSizeYSurfaceGrid, series, ref titleSize);
                        }
                    }

                    // One header is counted per series type that has at least one shown series;
                    // the break after the first match keeps it to a single header per type.
                    if (legendBox3D.m_enumCategorization == LegendBox3DCategorization.SeriesType)
                    {
                        //Size title ptl.
                        foreach (PointLineSeries3D pointLineSeries in m_view3D.m_listPointLineSeries3D)
                        {
                            if (pointLineSeries.m_bShowInLegendBox)
                            {
                                titleTxtsCount++;
                                System.Drawing.Rectangle titleSize = m_rd.MeasureString(ctPointLine, categoryTitleFont);
                                if (titleSize.Width > titleWidth)
                                    titleWidth = titleSize.Width;
                                bCategoryPointLine = true;
                                break;
                            }
                        }

                        //Size title bar
                        foreach (BarSeries3D barSeries in m_view3D.m_listBarSeries3D)
                        {
                            if (barSeries.m_bShowInLegendBox)
                            {
                                titleTxtsCount++;
                                System.Drawing.Rectangle titleSize = m_rd.MeasureString(ctBar, categoryTitleFont);
                                if (titleSize.Width > titleWidth)
                                    titleWidth = titleSize.Width;
                                bCategoryBar = true;
                                break;
                            }
                        }

                        //Size title wfl
                        foreach (WaterfallSeries3D wflsSeries in m_view3D.m_listWaterfallSeries3D)
                        {
                            if (wflsSeries.m_bShowInLegendBox)
                            {
                                titleTxtsCount++;
                                System.Drawing.Rectangle titleSize = m_rd.MeasureString(ctWaterfall, categoryTitleFont);
                                if (titleSize.Width > titleWidth)
                                    titleWidth = titleSize.Width;
                                bCategoryWaterfall = true;
                                break;
                            }
                        }

                        //Size title sfc
                        foreach (SurfaceGridSeries3D sfcSeries in m_view3D.m_listSurfaceGridSeries3D)
                        {
                            if (sfcSeries.m_bShowInLegendBox)
                            {
                                titleTxtsCount++;
                                System.Drawing.Rectangle titleSize = m_rd.MeasureString(ctSurfaceGrid, categoryTitleFont);
                                if (titleSize.Width > titleWidth)
                                    titleWidth = titleSize.Width;
                                bCategorySurfaceGrid = true;
                                break;
                            }
                        }

                        //Size title sfm
                        foreach (SurfaceMeshSeries3D sfmSeries in m_view3D.m_listSurfaceMeshSeries3D)
                        {
                            if (sfmSeries.m_bShowInLegendBox)
                            {
                                titleTxtsCount++;
                                System.Drawing.Rectangle titleSize = m_rd.MeasureString(ctSurfaceMesh, categoryTitleFont);
                                if (titleSize.Width > titleWidth)
                                    titleWidth = titleSize.Width;
                                bCategorySurfaceMesh = true;
                                break;
                            }
                        }
                    }
                    // Cell width is the larger of the widest series label and the widest header,
                    // so headers and series share the same column width.
                    itemWidth = System.Math.Max(lngCatTxtSerLabelMaxWidth, titleWidth);
                    iNumOfColumns = titleTxtsCount;
                    iNumOfRows = 1;

                    // Only HorizontalRowSpan wraps: when all cells side by side exceed
                    // LegendMaxWidthBeforeNewRow, rows are added. Example: width 120, 10 cells and
                    // a limit of 500 give 1200/500 = 2.4, rounded up to 3 rows.
                    if (itemWidth * titleTxtsCount > LegendMaxWidthBeforeNewRow && legendBox3D.m_layout == LegendBoxLayout.HorizontalRowSpan)
                    {
                        iNumOfRows = (int)Math.Ceiling(((float)itemWidth) * ((float)titleTxtsCount) / LegendMaxWidthBeforeNewRow);

                        // More rows than cells would leave empty rows, so the count is capped at
                        // the cell count.
                        if (iNumOfRows > titleTxtsCount)
                            iNumOfRows = titleTxtsCount;

                        // Columns are rounded down, so the grid may come up short; in the example
                        // above 10/3 gives 3 columns.
                        iNumOfColumns = (int)Math.Floor(((float)titleTxtsCount) / ((float)iNumOfRows));

                        // The check keeps the loop from spinning forever on zero columns; rows are
                        // added until the grid holds every cell, so 3 columns by 3 rows holds 9 <
                        // 10 and becomes 3 by 4.
                        if (iNumOfColumns > 0)
                        {
                            while (iNumOfColumns * iNumOfRows < titleTxtsCount)
                                iNumOfRows++;
                        }
                    }

                }
                else
                {
                    // Vertical layouts stack cells, so total height is summed from each shown
                    // series' row height instead of counting cells.
                    int heightTitleTxts = 0;

                    foreach (SeriesBase3D series in series3DList)
                    {
                        SeriesTitle3DBase title = null;
                        if (series is SurfaceSeries3DBase)
                        {
                            title = (series as SurfaceSeries3DBase).m_title;
                        }
                        else if (series is BarSeries3D)
                        {
                            title = (series as BarSeries3D).m_title;
                        }
                        else if (series is PointLineSeries3D)
                        {
                            title = (series as PointLineSeries3D).m_title;
                        }
                        if (series.m_bShowInLegendBox)
                        {
                            System.Drawing.Rectangle titleSize = m_rd.MeasureString(title.m_strTitleText, seriesTitleFont);
                            UpdateLegendBox3DSizeItemWidth(legendBox3D, ref lngCatTxtSerLabelMaxWidth, ref titleHeight, ref titleMaxWidthPointLine, ref titleMaxWidthWaterfall, ref iSizeYSurfaceMesh, ref iSizeYWaterfall, ref iSizeYSurfaceGrid, ref iSizeYSurfaceGrid, series, ref titleSize);

                            // Each series row takes at least the common row height, or the taller
                            // measured title height when that is larger.
                            if (titleHeight < iSeriesTitleTextHeight)
                            {
                                heightTitleTxts += iSeriesTitleTextHeight;
                            }
                            else
                            {
                                heightTitleTxts += titleHeight;
                            }
                        }
                    }
                    // Extra height taken by category header rows, one row height for each type
                    // with a header.
                    int vertOffset = 0;
                    // Header widths are measured exactly as in the horizontal branch, but the
                    // number of headers is tracked through the flags rather than a counter.
                    if (legendBox3D.m_enumCategorization == LegendBox3DCategorization.SeriesType)
                    {
                        //Size title ptl.
                        foreach (PointLineSeries3D pointLineSeries in m_view3D.m_listPointLineSeries3D)
                        {
                            if (pointLineSeries.m_bShowInLegendBox)
                            {
                                System.Drawing.Rectangle titleSize = m_rd.MeasureString(ctPointLine, categoryTitleFont);
                                if (titleSize.Width > titleWidth)
                                    titleWidth = titleSize.Width;
                                bCategoryPointLine = true;
                                break;
                            }
                        }
                        //Size title bar
                        foreach (BarSeries3D barSeries in m_view3D.m_listBarSeries3D)
                        {
                            if (barSeries.m_bShowInLegendBox)
                            {
                                System.Drawing.Rectangle titleSize = m_rd.MeasureString(ctBar, categoryTitleFont);
                                if (titleSize.Width > titleWidth)
                                    titleWidth = titleSize.Width;
                                bCategoryBar = true;
                                break;
                            }
                        }
                        //Size title wfl
                        foreach (WaterfallSeries3D wflsSeries in m_view3D.m_listWaterfallSeries3D)
                        {
                            if (wflsSeries.m_bShowInLegendBox)
                            {
                                System.Drawing.Rectangle titleSize = m_rd.MeasureString(ctWaterfall, categoryTitleFont);
                                if (titleSize.Width > titleWidth)
                                    titleWidth = titleSize.Width;
                                bCategoryWaterfall = true;
                                break;
                            }
                        }
                        //Size title sfc
                        foreach (SurfaceGridSeries3D sfcSeries in m_view3D.m_listSurfaceGridSeries3D)
                        {
                            if (sfcSeries.m_bShowInLegendBox)
                            {
                                System.Drawing.Rectangle titleSize = m_rd.MeasureString(ctSurfaceGrid, categoryTitleFont);
                                if (titleSize.Width > titleWidth)
                                    titleWidth = titleSize.Width;
                                bCategorySurfaceGrid = true;
                                break;
                            }
                        }
                        //Size title sfm
                        foreach (SurfaceMeshSeries3D sfmSeries in m_view3D.m_listSurfaceMeshSeries3D)
                        {
                            if (sfmSeries.m_bShowInLegendBox)
                            {
                                System.Drawing.Rectangle titleSize = m_rd.MeasureString(ctSurfaceMesh, categoryTitleFont);
                                if (titleSize.Width > titleWidth)
                                    titleWidth = titleSize.Width;
                                bCategorySurfaceMesh = true;
                                break;
                            }
                        }
                        
                        // A header row is only added when the type's list is non-empty and a shown
                        // series of that type set its flag.
                        if (m_view3D.m_listPointLineSeries3D.Count > 0)
                            if (bCategoryPointLine)
                                vertOffset += iSeriesTitleTextHeight;
                        if (m_view3D.m_listBarSeries3D.Count > 0)
                            if (bCategoryBar)
                                vertOffset += iSeriesTitleTextHeight;
                        if (m_view3D.m_listWaterfallSeries3D.Count > 0)
                            if (bCategoryWaterfall)
                                vertOffset += iSeriesTitleTextHeight;
                        if (m_view3D.m_listSurfaceGridSeries3D.Count > 0)
                            if (bCategorySurfaceGrid)
                                vertOffset += iSeriesTitleTextHeight;
                        if (m_view3D.m_listSurfaceMeshSeries3D.Count > 0)
                            if (bCategorySurfaceMesh)
                                vertOffset += iSeriesTitleTextHeight;
                    }
                    // Total stacked height of all series rows plus header rows, used to derive the
                    // number of rows.
                    int totalHeight = heightTitleTxts + vertOffset;

                    // Cell width is chosen the same way as in the horizontal branch: the wider of
                    // series labels and category headers.
                    itemWidth = Math.Max(lngCatTxtSerLabelMaxWidth, titleWidth);
                    
                    // Rows are the truncated quotient of total height by row height; for example 7
                    // rows of 28 pixels give 196 / 28 = 7 rows.
                    iNumOfRows = (int)((float)totalHeight / (float)iSeriesTitleTextHeight);

                    // Only VerticalColumnSpan wraps into extra columns, and only when the stacked
                    // height exceeds LegendMaxHeightBeforeNewColumn.
                    if (totalHeight > LegendMaxHeightBeforeNewColumn && legendBox3D.m_layout == LegendBoxLayout.VerticalColumnSpan)
                    {
                        // Example: total 700, row height 28 and a limit of 300 give ceil(700 /
                        // 300) = 3 columns.
                        iNumOfColumns = (int)Math.Ceiling(((float)totalHeight) / (float)LegendMaxHeightBeforeNewColumn);

                        // Rows per column are truncated, so in the example 700 / 3 / 28 = 8.33
                        // becomes 8 rows.
                        iNumOfRows = (int)((float)totalHeight / (float)iNumOfColumns / iSeriesTitleTextHeight);

                        // Columns are added until the grid holds all rows of content; in the
                        // example 3 x 8 = 24 is below 700 / 28 = 25, so it becomes 4 columns.
                        if (iNumOfRows > 0)
                            while (iNumOfColumns * iNumOfRows < totalHeight / iSeriesTitleTextHeight)
                                iNumOfColumns++;
                    }
                }
                // Box size is the grid size plus padding on both sides; for example 4 rows of 28
                // with a padding of 6 give 112 + 12 = 124 pixels high.
                boxSizeY = iNumOfRows * iSeriesTitleTextHeight + 2 * iBorderWidth;
                boxSizeX = iNumOfColumns * itemWidth + 2 * iBorderWidth;

                // Computes the default top-left corner from the anchor position, offset, border
                // width, shadow and box size.
                PointInt legendTopLeft = this.CalcLegendBoxTopLeft(legendBox3D.m_position, legendBox3D.m_offset.m_iX, legendBox3D.m_offset.m_iY, legendBox3D.m_iBorderWidth, legendBox3D.m_shadow, boxSizeX, boxSizeY);

                // A pinned legend ignores the computed anchor and uses the stored user location
                // plus the current drag offset.
                if (legendBox3D.m_bIsUserLocationPinned)
                {
                    legendTopLeft = new PointInt(legendBox3D.UserLocationX + legendBox3D.DragOffsetX, legendBox3D.UserLocationY + legendBox3D.DragOffsetY);
                    // While dragged, the refresh counter is bumped, as it is for the blinking
                    // highlight below.
                    if (legendBox3D.m_MouseState == MouseItemBase.ObjectMouseState.Drag)
                        m_cMouseClickOutsideRefresh++;
                }

                legendBoxTopLeftX = legendTopLeft.X;
                legendBoxTopLeftY = legendTopLeft.Y;

                // Fill colours are saved because the highlight below writes directly into the
                // legend box's fill object.
                System.Drawing.Color fillColor = legendBox3D.m_fill.m_color;
                System.Drawing.Color fillGradient = legendBox3D.m_fill.m_colorGradient;

                // Any mouse state other than Normal applies the selected highlight to the fill
                // before the background is drawn.
                if (legendBox3D.m_MouseState != MouseItemBase.ObjectMouseState.Normal)
                {
                    if (legendBox3D.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        m_cMouseClickOutsideRefresh++;
                        // Blink mixes the fill colour with the current highlight gradient value at
                        // a fixed 50 setting and bumps the refresh counter.
                        legendBox3D.m_fill.m_color = ChartTools.CalcGradient(legendBox3D.m_fill.m_color, m_iMouseHighlightGradient, 50);
                    }
                    else if (legendBox3D.m_mouseHighlight == MouseOverHighlight.Simple)
                    {
                        // Simple highlight lightens both the fill colour and its gradient colour.
                        legendBox3D.m_fill.m_color = ChartTools.Lighter(legendBox3D.m_fill.m_color);
                        legendBox3D.m_fill.m_colorGradient = ChartTools.Lighter(legendBox3D.m_fill.m_colorGradient);
                    }
                }

                // Draws border, shadow and fill; the border rectangle is written back to the
                // legend box by ref.
                this.LegendBoxDrawBackground(legendBoxTopLeftX, legendBoxTopLeftY, boxSizeX, boxSizeY, iBorderWidth, ref legendBox3D.m_borderRect, legendBox3D.m_shadow, legendBox3D.m_iBorderWidth, legendBox3D.m_colorBorder, legendBox3D.m_fill);

                // Stores the box rectangle on the legend box object after drawing it.
                legendBox3D.SaveBounds(legendBoxTopLeftX, legendBoxTopLeftY, boxSizeX, boxSizeY);

                // Restores the saved colours so the highlight does not accumulate across redraws;
                // both restores must stay after the background draw.
                legendBox3D.m_fill.m_color = fillColor;
                legendBox3D.m_fill.m_colorGradient = fillGradient;

                // All following drawing is limited to the box rectangle; the limits are reset at
                // the end of the method.
                m_rd.SetDrawingLimits(new System.Drawing.Rectangle(legendBoxTopLeftX, legendBoxTopLeftY, boxSizeX, boxSizeY));

                // Index into seriesArray; it advances only for series cells, so headers do not
                // shift which series a cell draws.
                int drawCnt = 0;

                // rowColLabels holds one entry per cell, headers included, while seriesArray holds
                // only the series, in the same relative order.
                List<StringAndYRangeF> rowColLabels = new List<StringAndYRangeF>();
                List<SeriesBase3D> seriesArray = new List<SeriesBase3D>();
                // Index into rowColLabels; it advances for every cell and therefore runs ahead of
                // drawCnt by the number of headers passed.
                int multiUse = 0;
                // Running x position of the item text within a cell, reset for every series cell.
                int strCounter = 0;
                // Categorized order is grouped by type: each type's header, if flagged, followed
                // by its shown series.
                if (legendBox3D.m_enumCategorization == LegendBox3DCategorization.SeriesType)
                {
                    if (bCategoryPointLine)
                    {
                        // Header entries carry a prefix before the category name and have no
                        // matching entry in seriesArray.
                        rowColLabels.Add(new StringAndYRangeF(Strings.I(24305) + ctPointLine, Rectangle.Empty));
                    }
                    foreach (PointLineSeries3D pointLineSeries in m_view3D.m_listPointLineSeries3D)
                    {
                        if (pointLineSeries.m_bShowInLegendBox)
                        {
                            rowColLabels.Add(new StringAndYRangeF(pointLineSeries.m_title.m_strTitleText, Rectangle.Empty));
                            seriesArray.Add(pointLineSeries);
                        }
                    }
                    if (bCategoryBar)
                    {
                        rowColLabels.Add(new StringAndYRangeF(Strings.I(24305) + ctBar, Rectangle.Empty));
                    }
                    foreach (BarSeries3D barSeries in m_view3D.m_listBarSeries3D)
                    {
                        if (barSeries.m_bShowInLegendBox)
                        {
                            rowColLabels.Add(new StringAndYRangeF(barSeries.m_title.m_strTitleText, Rectangle.Empty));
                            seriesArray.Add(barSeries);
                        }
                    }
                    if (bCategoryWaterfall)
                    {
                        rowColLabels.Add(new StringAndYRangeF(Strings.I(24305) + ctWaterfall, Rectangle.Empty));
                    }
                    foreach (WaterfallSeries3D wflsSeries in m_view3D.m_listWaterfallSeries3D)
                    {
                        if (wflsSeries.m_bShowInLegendBox)
                        {
                            rowColLabels.Add(new StringAndYRangeF(wflsSeries.m_title.m_strTitleText, Rectangle.Empty));
                            seriesArray.Add(wflsSeries);
                        }
                    }
                    if (bCategorySurfaceGrid)
                    {
                        rowColLabels.Add(new StringAndYRangeF(Strings.I(24305) + ctSurfaceGrid, Rectangle.Empty));
                    }
                    foreach (SurfaceGridSeries3D sfcSeries in m_view3D.m_listSurfaceGridSeries3D)
                    {
                        if (sfcSeries.m_bShowInLegendBox)
                        {
                            rowColLabels.Add(new StringAndYRangeF(sfcSeries.m_title.m_strTitleText, Rectangle.Empty));
                            seriesArray.Add(sfcSeries);
                        }
                    }
                    if (bCategorySurfaceMesh)
                    {
                        rowColLabels.Add(new StringAndYRangeF(Strings.I(24305) + ctSurfaceMesh, Rectangle.Empty));
                    }
                    foreach (SurfaceMeshSeries3D sfmSeries in m_view3D.m_listSurfaceMeshSeries3D)
                    {
                        if (sfmSeries.m_bShowInLegendBox)
                        {
                            rowColLabels.Add(new StringAndYRangeF(sfmSeries.m_title.m_strTitleText, Rectangle.Empty));
                            seriesArray.Add(sfmSeries);
                        }
                    }
                }
                else
                {
                    // Without categorization the labels follow the order of the full series list,
                    // one entry per shown series.
                    foreach (Arction.WPF.LightningChartUltimate.Series3D.SeriesBase3D series in series3DList)
                    {
                        SeriesTitle3DBase title = null;
                        if (series is SurfaceSeries3DBase)
                        {
                            title = (series as SurfaceSeries3DBase).m_title;
                        }
                        else if (series is BarSeries3D)
                        {
                            title = (series as BarSeries3D).m_title;
                        }
                        else if (series is PointLineSeries3D)
                        {
                            title = (series as PointLineSeries3D).m_title;
                        }
                        if (series.m_bShowInLegendBox)
                        {
                            rowColLabels.Add(new StringAndYRangeF(title.m_strTitleText, Rectangle.Empty));
                            seriesArray.Add(series);
                        }
                    }
                }

                // Text items are collected here and drawn in a single call after the loop; the
                // icon and surface helpers also append to it.
                List<LegendTextItem> markerList = new List<LegendTextItem>();

                // Horizontal layouts fill the grid row by row: i is the row, j the column.
                if (legendBox3D.m_layout == LegendBoxLayout.Horizontal || legendBox3D.m_layout == LegendBoxLayout.HorizontalRowSpan)
                {
                    //Plot legend box
                    for (int i = 0; i < iNumOfRows; i++)
                    {
                        for (int j = 0; j < iNumOfColumns; j++)
                        {
                            // Drawing stops once either list is used up; the break only leaves the
                            // inner loop, but every later row breaks at once as well.
                            if (multiUse >= rowColLabels.Count || drawCnt >= seriesArray.Count)
                                break;

                            bool isSeriesItem;

                            // draw category title
                            if (rowColLabels[multiUse].m_title != null && rowColLabels[multiUse].m_title.Length > 0 && rowColLabels[multiUse].m_title[0] == '_')
                            {
                                isSeriesItem = false;
                                string str = rowColLabels[multiUse].m_title.Substring(1, rowColLabels[multiUse].m_title.Length - 1);
                                markerList.Add(new LegendTextItem(legendBox3D, null, str,
                               new PointFloat(iBorderWidth + j * itemWidth + legendBoxTopLeftX, iBorderWidth + i * iSeriesTitleTextHeight + legendBoxTopLeftY),
                               categoryTitleFont, legendBox3D.m_colorCategory, Alignment.Far, Alignment.Far, 0, ref rowColLabels[multiUse].m_yRange));
                            }
                            else
                            {
                                // Series cell: its series is seriesArray[drawCnt], matched to this
                                // label by the shared ordering.
                                isSeriesItem = true;
                                object series = seriesArray[drawCnt];
                                System.Drawing.Color curColor = legendBox3D.m_colorSeriesTitle;
                                // With series title colours enabled, the series supplies its own
                                // title colour in place of the shared one.
                                if (legendBox3D.m_bUseSeriesTitlesColors && series is SeriesBase3D)
                                {
                                    curColor = (series as SeriesBase3D).GetTitleColor();
                                }

                                // Text sits 4 pixels below the cell top; point-line and bar items
                                // add a further 3.
                                int yTxt = (int)legendBoxTopLeftY + iBorderWidth + i * (iSeriesTitleTextHeight) + 4;
                                // Centres a box of text height in the row; with a row of 28, a
                                // text height of 15 and a padding of 6 this is 6 + 14 - 7 = 13
                                // pixels below the box top.
                                int yCheckBox = (int)legendBoxTopLeftY + iBorderWidth + i * (iSeriesTitleTextHeight) + iSeriesTitleTextHeight / 2 - iTextHeight / 2;
                                // Every cell starts at the box left plus padding plus one cell
                                // width per column already filled.
                                strCounter = (int)legendBoxTopLeftX + iBorderWidth + j * itemWidth;

                                int checkBoxX = strCounter;//left pos for checkbox
                                int iconX = strCounter;//left pos for icon
                                // A checkbox takes 19 pixels, so the text shifts right and, when
                                // icons are shown too, the icon moves past the checkbox.
                                if (legendBox3D.m_bShowCheckboxes)//adds horizontal offset due to checkbox since it's wider than icon
                                {
                                    strCounter += 19;//compensate for width taken by icon and checkbox
                                    if (legendBox3D.m_bShowIcons)
                                        iconX += 19;
                                }



                                // An icon takes 20 more pixels; with both checkbox and icon the
                                // text starts 39 pixels into the cell.
                                if (legendBox3D.m_bShowIcons)
                                    strCounter += 20;

                                // Point-line and bar series are drawn as a checkbox, a sketch icon
                                // centred on the row and a title text item.
                                if (seriesArray[drawCnt] is PointLineSeries3D || seriesArray[drawCnt] is BarSeries3D)
                                {
                                    yTxt += 3;

                                    //Series Point-Line series icon
                                    this.LegendBoxDrawPointLine(
                                        legendBox3D,
                                        seriesArray[drawCnt],
                                        rowColLabels[multiUse].m_title,
                                        curColor,
                                        seriesTitleFont,
                                        checkBoxX,
                                        yTxt,
                                        m_legendCheckboxImage,
                                        iconX,
                                        (int)legendBoxTopLeftY + iBorderWidth + i * (iSeriesTitleTextHeight) + iSeriesTitleTextHeight / 2,
                                        MINIMUM_SIZE_SKETCH_WIDTH.Width,
                                        MINIMUM_SIZE_SKETCH_WIDTH.Height,
                                        strCounter,
                                        yCheckBox,
                                        legendBox3D.m_bShowCheckboxes,
                                        ref markerList);

                                }
                                else if (seriesArray[drawCnt].m_surfacePlotOptions != null)
                                {
                                    SurfaceSeries3DBase surfaceSeries = seriesArray[drawCnt] as SurfaceSeries3DBase;
                                    // Labels use the number format for numeric values and the time
                                    // format otherwise.
                                    string format = surfaceSeries.m_surfacePlotOptions.m_valueType == AxisValueType.Number ? surfaceSeries.m_surfacePlotOptions.m_strLabelsNumberFormat : surfaceSeries.m_surfacePlotOptions.m_strLabelsTimeFormat;

                                    // The y argument undoes the centring of yCheckBox and lands on
                                    // the row top plus padding: with the figures above, 13 - 14 +
                                    // 7 = 6.
                                    this.LegendBoxDrawEachSurfaceSeries(
                                        legendBoxTopLeftX + j * itemWidth,
                                        legendBoxTopLeftY + i * iSeriesTitleTextHeight,
                                        checkBoxX,
                                        yTxt,
                                        surfaceSeries,
                                        seriesTitleFont,
                                        strCounter,
                                        yCheckBox - iSeriesTitleTextHeight / 2 + iTextHeight / 2,
                                        surfaceSeries.m_bVisible,
                                        surfaceSeries.m_bShowInLegendBox,
                                        surfaceSeries.m_dContourLineWidth,
                                        surfaceSeries.m_toneColor,
                                        surfaceSeries.m_fillStyle,
                                        surfaceSeries.m_title,
                                        surfaceSeries.m_palette,
                                        format,
                                        surfaceSeries.m_surfacePlotOptions.m_units.m_strTitleText,
                                        4, // valueOffset
                                        compartmentWidth,
                                        ref scaleLayoutPos,
                                        ref scaleLayoutSize,
                                        ref scaleLayoutOffset,
                                        rowColLabels,
                                        markerList,
                                        legendBox3D);
                                }
                            }

                            // count series
                            if (isSeriesItem)
                                drawCnt++;

                            // Every cell, header or series, advances the label index.
                            multiUse++;
                        }
                    }

                    // All collected text items are drawn at once, after the icons and scales.
                    m_rd.DrawLegendTextItems(markerList);

                }
                else
                {
                    // Vertical layouts fill the grid column by column: i is the column and j the
                    // row, so coordinates swap roles against the horizontal loop.
                    for (int i = 0; i < iNumOfColumns; i++)
                    {
                        for (int j = 0; j < iNumOfRows; j++)
                        {
                            // Same stop rule as the horizontal loop: once either list runs out,
                            // the remaining cells stay empty.
                            if (multiUse >= rowColLabels.Count || drawCnt >= seriesArray.Count)
                                break;

                            bool isSeriesItem;

                            // draw category title
                            if (rowColLabels[multiUse].m_title != null && rowColLabels[multiUse].m_title.Length > 0 && rowColLabels[multiUse].m_title[0] == '_')
                            {
                                // Header cells are handled the same as in the horizontal loop,
                                // with the column and row indices swapped in the position.
                                isSeriesItem = false;
                                string str = rowColLabels[multiUse].m_title.Substring(1, rowColLabels[multiUse].m_title.Length - 1);
                                markerList.Add(new LegendTextItem(legendBox3D, null, str,
                               new PointFloat(iBorderWidth + i * itemWidth + legendBoxTopLeftX, iBorderWidth + j * iSeriesTitleTextHeight + legendBoxTopLeftY),
                               categoryTitleFont, legendBox3D.m_colorCategory, Alignment.Far, Alignment.Far, 0, ref rowColLabels[multiUse].m_yRange));
                            }
                            else
                            {
                                // In this layout only point-line and bar series replace the shared
                                // colour, reading it straight from their title; other series keep
                                // the shared colour.
                                isSeriesItem = true;

                                System.Drawing.Color curColor = legendBox3D.m_colorSeriesTitle;
                                if (legendBox3D.m_bUseSeriesTitlesColors)
                                {
                                    PointLineSeries3D pointLineSeries3D = seriesArray[drawCnt] as PointLineSeries3D;
                                    BarSeries3D barSeries3D = seriesArray[drawCnt] as BarSeries3D;
                                    if (pointLineSeries3D != null)
                                        curColor = pointLineSeries3D.m_title.m_color;
                                    else if (barSeries3D != null)
                                        curColor = barSeries3D.m_title.m_color;
                                }

                                // Text starts at the row top plus padding with no extra 4 pixels;
                                // point-line and bar items add 7 instead.
                                int yTxt = (int)legendBoxTopLeftY + iBorderWidth + j * (iSeriesTitleTextHeight);
                                int yCheckBox = (int)legendBoxTopLeftY + iBorderWidth + j * (iSeriesTitleTextHeight) + iSeriesTitleTextHeight / 2 - iTextHeight / 2;
                                // x start of the cell, using the column index i here.
                                strCounter = (int)legendBoxTopLeftX + iBorderWidth + i * itemWidth;

                                int checkBoxX = strCounter;//left pos for checkbox
                                int iconX = strCounter;//left pos for icon
                                // Checkbox and icon offsets match the horizontal loop: 19 pixels
                                // for a checkbox and 20 for an icon.
                                if (legendBox3D.m_bShowCheckboxes)//adds horizontal offset due to checkbox since it's wider than icon
                                {
                                    strCounter += 19;//compensate for width taken by icon and checkbox
                                    if (legendBox3D.m_bShowIcons)
                                        iconX += 19;
                                }

                                if (legendBox3D.m_bShowIcons)
                                    strCounter += 20;

                                // Point-line and bar items take the same drawing path as in the
                                // horizontal loop.
                                if (seriesArray[drawCnt] is PointLineSeries3D || seriesArray[drawCnt] is BarSeries3D)
                                {
                                    yTxt += 7;

                                    //Series Point-Line series icon
                                    this.LegendBoxDrawPointLine(
                                        legendBox3D,
                                        seriesArray[drawCnt],
                                        rowColLabels[multiUse].m_title,
                                        curColor,
                                        seriesTitleFont,
                                        checkBoxX,
                                        yTxt,
                                        m_legendCheckboxImage,
                                        iconX,
                                        (int)legendBoxTopLeftY + iBorderWidth + j * (iSeriesTitleTextHeight) + iSeriesTitleTextHeight / 2,
                                        MINIMUM_SIZE_SKETCH_WIDTH.Width,
                                        MINIMUM_SIZE_SKETCH_WIDTH.Height,
                                        strCounter,
                                        yCheckBox,
                                        legendBox3D.m_bShowCheckboxes,
                                        ref markerList);
                                }
                                else if (seriesArray[drawCnt].m_surfacePlotOptions != null)
                                {
                                    // Surface series in vertical layouts use a different overload
                                    // of the surface drawing method that takes sizeY and the
                                    // reversed flag in place of a label format.
                                    SurfaceSeries3DBase surfaceSeries = seriesArray[drawCnt] as SurfaceSeries3DBase;

                                    // Position is the cell top-left without padding; the scale
                                    // layout passed by ref is the same one computed during sizing.
                                    this.LegendBoxDrawEachSurfaceSeries(
                                        legendBoxTopLeftX + i * itemWidth,
                                        legendBoxTopLeftY + j * iSeriesTitleTextHeight,
                                        surfaceSeries,
                                        seriesTitleFont,
                                        sizeY,
                                        surfaceSeries.m_surfacePlotOptions.m_bReversed,
                                        checkBoxX,
                                        yTxt,
                                        surfaceSeries.m_bVisible,
                                        surfaceSeries.m_bShowInLegendBox,
                                        surfaceSeries.m_dContourLineWidth,
                                        surfaceSeries.m_toneColor,
                                        surfaceSeries.m_fillStyle,
                                        surfaceSeries.m_title,
                                        surfaceSeries.m_palette,
                                        surfaceSeries.m_surfacePlotOptions.m_units.m_strTitleText,
                                        4, // valueOffset
                                        compartmentWidth,
                                        ref scaleLayoutPos,
                                        ref scaleLayoutSize,
                                        ref scaleLayoutOffset,
                                        rowColLabels,
                                        markerList,
                                        legendBox3D);
                                }
                            }

                            // count series
                            if (isSeriesItem)
                                drawCnt++;

                            multiUse++;
                        }
                    }

                    // The vertical layout also draws its collected text in a single call after the
                    // loop.
                    m_rd.DrawLegendTextItems(markerList);
                }
            }
            // Puts flat shading back for the scene after it was switched to Gouraud at the start.
            if (this.m_view3D.m_bUseFlatShading)
                m_rd.D3DDevice.SetRenderState(SharpDX.Direct3D9.RenderState.ShadeMode, SharpDX.Direct3D9.ShadeMode.Flat);

            // Resets the drawing limits that were set to the legend box, so later drawing is not
            // confined to it.
            m_rd.SetDrawingLimits(new System.Drawing.Rectangle());

            // Depth testing is switched back on for drawing that follows.
            m_rd.EnableZBuffering(true);
        }
        #endregion
    }
}
