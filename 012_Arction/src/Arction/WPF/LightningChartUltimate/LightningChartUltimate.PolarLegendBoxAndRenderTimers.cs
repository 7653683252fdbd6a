/*
 * Computes where the polar view's legend box goes and how big it is, then queues everything inside
 * it: the background, category headers, per-series icons, title text and checkboxes. It also
 * builds polar axis title text items, holds thin callbacks that forward to the renderer, and
 * declares the chart's rendering and error delegate types. Legend layout measures text through
 * m_rd, picks a grid of columns and rows from the layout mode, and draws the box. It then builds
 * two parallel lists: display lines, where '_'-prefixed entries are headers, and the series or
 * sectors those lines stand for. It walks the grid and hands each series cell to
 * DrawLegendxChartBandWithCheckBox, which caches icons on each series or sector and writes the
 * checkbox and title rectangles back onto them.
 */
namespace Arction.WPF.LightningChartUltimate
{
    using Arction.WPF.LightningChartUltimate.Axes;
    using Arction.WPF.LightningChartUltimate.Colorings;
    using Arction.WPF.LightningChartUltimate.Extras;
    using Arction.WPF.LightningChartUltimate.Forms;
    using Arction.WPF.LightningChartUltimate.Labels;
    using Arction.WPF.LightningChartUltimate.SeriesPolar;
    using Arction.WPF.LightningChartUltimate.Titles;
    using Arction.WPF.LightningChartUltimate.Views;
    using Arction.WPF.LightningChartUltimate.Views.ViewPolar;
    using Arction.WPF.LightningChartUltimate.VolumeModel;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Controls;
    using System.Windows.Threading;

    public sealed partial class LightningChartUltimate : ContentControl, IChartNode
    {
        /// <summary>
        /// Runs only when m_rd exists and the polar legend box exists and is visible. The box size
        /// comes from three values: a cell width (cellCount), a column count (longestCat) and a row
        /// count (longestText). Width is 2*iMargin plus columns times cellCount, and height is
        /// 2*iMargin plus rows times iLineHeight. Example: 3 columns of 120 px, 2 rows of 16 px and
        /// a 1 px border give iMargin 6, a width of 372 and a height of 44.
        /// </summary>
        private void CalculatePolarLegendBoxPositionsAndSizes()
        {
            // The conditions are evaluated left to right, so m_legendBox is null-checked before
            // its m_bVisible flag is read.
            if (m_rd == null || null == m_viewPolar.m_legendBox || false == m_viewPolar.m_legendBox.m_bVisible)
            {
                return;
            }

            // Sets the renderer's rendering-list switch to false before any legend item is queued.
            // DrawLegendxChartBandWithCheckBox sets it to true only around point icons and back to
            // false, so the rest of the legend is queued with false in effect.
            m_rd.AddListToRenderingList(false);
            LegendBoxPolar legend = m_viewPolar.m_legendBox;

            // The 'as object' cast turns the comparison into a plain reference test against null.
            // SetSubNodeOwners is called with the polar view whenever either the mouse events
            // object or the checkbox handler is still null.
            if (null == legend.m_mouseEvents ||
                null == legend.m_rectEventHandlerSeriesCheckbox as object)
            {
                legend.SetSubNodeOwners(m_viewPolar);
            }

            //SHORTCUTS
            int iBorderWidth = legend.m_iBorderWidth;
            // The padding is applied on every side of the box. With a 2 px border, iMargin is 7
            // and the box grows by 14 px in each direction.
            int iMargin = 5 + legend.m_iBorderWidth;
            Fill fill = legend.m_fill;
            // The fill colors are captured here because the mouse-highlight step below overwrites
            // legend.m_fill's colors. They are written back right after the box is filled.
            Color fillColor = legend.m_fill.m_color;
            Color fillColorGradient = legend.m_fill.m_colorGradient;
            System.Drawing.Color colorBorder = legend.m_colorBorder;
            MouseOverHighlight enumHighlightStyle = legend.m_mouseHighlight;
            Shadow shadow = legend.m_shadow;

            //Font for seriesTitle: Measuring height of text for legend band.
            if (null == legend.m_fontSeriesTitle.m_fontWinforms)
            {
                // Fonts are created lazily. UpdateFont is called only while the WinForms font
                // object is still null, before that font is read for measuring.
                legend.m_fontSeriesTitle.UpdateFont();
            }

            if (null == legend.m_fontCategory.m_fontWinforms)
            {
                legend.m_fontCategory.UpdateFont();
            }

            Font f = legend.m_fontSeriesTitle.m_fontWinforms;
            Font c = legend.m_fontCategory.m_fontWinforms;

            // Both heights come from measuring the same sample string, so the series-title and
            // category fonts can be compared directly when the line height is picked.
            int iSeriesTitleTextHeight = m_rd.MeasureText("PLAYGprqI", f).Height;
            int iCategoryTextHeight = m_rd.MeasureText("PLAYGprqI", c).Height;

            // With categorization on, each grid line holds either a header or a title, so the
            // taller of the two fonts sets the line height. For example, a 14 px title font and a
            // 17 px category font give 17.
            int iLineHeight = iSeriesTitleTextHeight;
            if (PolarLegendBoxCategorization.None != legend.m_enumCategorization)
            {
                iLineHeight = System.Math.Max(iSeriesTitleTextHeight, iCategoryTextHeight);
            }

            //For band height
            int iCheckboxSpace = 0;
            if (PolarLegendBoxCategorization.None != legend.m_enumCategorization)
            {
                iCheckboxSpace = 10;
            }

            // Despite its name, iBandHeight is used as the horizontal offset from a cell's left
            // edge to its title text (see iSeriesTitlesX and textAreaStartX below). It is 24 by
            // default, plus 10 when categorized, plus 19 with checkboxes, so 53 when both are on.
            int iBandHeight = 24 + iCheckboxSpace;
            if (legend.m_bShowCheckboxes)
            {
                iBandHeight += 19;    //Checkbox size 15 + VertSpace 4
            }

            // As the size formulas below use them, longestCat ends up as the column count and
            // longestText as the row count, while cellCount is the width of one cell. If the
            // layout matches none of the four branches below, these defaults of 1 are kept.
            int longestCat = 1;
            int longestText = 1;
            int cellCount = 1;
            // nWidestKeyIndex starts at 0 and longestCategory at int.MinValue, so the first
            // measured width always replaces them. If nothing is shown in the legend, they keep
            // that value.
            int nWidestKeyIndex = 0;
            int longestCategory = int.MinValue;
            //Use these bools to indicate which categories are going to be shown
            bool areaSeriesCat = false;
            bool lineSeriesCat = false;
            bool sectorCat = false;

            // Horizontal layouts give every shown series, every shown sector and every category
            // header one cell of equal width. All cells sit in a single row unless
            // HorizontalRowSpan wraps them.
            if (LegendBoxLayout.Horizontal == legend.m_layout || LegendBoxLayout.HorizontalRowSpan == legend.m_layout)
            {
                int nCountGrid = 0;

                //Measure first column width. All titles.
                foreach (SeriesBasePolar serie in m_viewPolar.GetAllPolarSeries())
                {
                    if (serie.m_bShowInLegendBox)
                    {
                        // nCountGrid counts cells across every loop in this branch, header cells
                        // included, and becomes the column count when there is no wrapping.
                        nCountGrid++;
                        Rectangle bounds = m_rd.MeasureText(serie.m_title.m_strTitleText, f);
                        if (bounds.Width + iBandHeight > nWidestKeyIndex)
                        {
                            nWidestKeyIndex = bounds.Width + iBandHeight;  //Include checkbox
                        }
                    }
                }

                // Shown sectors add cells and compete for the widest title in the same way as the
                // series above.
                foreach (Arction.WPF.LightningChartUltimate.SeriesPolar.Sector pS in m_viewPolar.m_listSectors)
                {
                    if (pS.m_bShowInLegendBox)
                    {
                        nCountGrid++;
                        Rectangle bounds = m_rd.MeasureText(pS.m_title.m_strTitleText, f);
                        if (bounds.Width + iBandHeight > nWidestKeyIndex)
                        {
                            nWidestKeyIndex = bounds.Width + iBandHeight;  //Include checkbox
                        }
                    }
                }

                //Measure second column width. Longest category
                if (PolarLegendBoxCategorization.SeriesType == legend.m_enumCategorization)
                {
                    //Use these bools to indicate which categories are going to be shown
                    foreach (Arction.WPF.LightningChartUltimate.SeriesPolar.AreaSeriesPolar pSerie in m_viewPolar.m_listAreaSeriesPolar)
                    {
                        if (pSerie.m_bShowInLegendBox)
                        {
                            nCountGrid++;
                            Rectangle bounds = m_rd.MeasureText("AreaSeriesPolar", c);
                            if (bounds.Width > longestCategory)
                            {
                                longestCategory = bounds.Width;
                            }
                            areaSeriesCat = true;
                            break;
                        }
                    }

                    foreach (PointLineSeriesPolar pSerie in m_viewPolar.m_listPolarLineSeries)
                    {
                        if (pSerie.m_bShowInLegendBox)
                        {
                            nCountGrid++;
                            Rectangle bounds = m_rd.MeasureText("PointLineSeriesPolar", c);
                            if (bounds.Width > longestCategory)
                            {
                                longestCategory = bounds.Width;
                            }
                            lineSeriesCat = true;
                            break;
                        }
                    }

                    foreach (Arction.WPF.LightningChartUltimate.SeriesPolar.Sector pSerie in m_viewPolar.m_listSectors)
                    {
                        if (pSerie.m_bShowInLegendBox)
                        {
                            nCountGrid++;
                            Rectangle bounds = m_rd.MeasureText("Sector", c);
                            if (bounds.Width > longestCategory)
                            {
                                longestCategory = bounds.Width;
                            }
                            sectorCat = true;
                            break;
                        }
                    }
                }
                else if (PolarLegendBoxCategorization.Axes == legend.m_enumCategorization)
                {
                    // Axes categorization adds one header cell per axis, counted even for an axis
                    // that has no shown series. The widest axis title sets longestCategory.
                    nCountGrid += m_viewPolar.m_listAxesPolar.Count;
                    foreach (AxisPolar axisPolar in m_viewPolar.m_listAxesPolar)
                    {
                        Rectangle bounds = m_rd.MeasureText(axisPolar.m_title.m_strTitleText, c);
                        if (bounds.Width > longestCategory)
                        {
                            longestCategory = bounds.Width;
                        }
                    }
                }

                // The cell width is the larger of the title width plus iBandHeight again and the
                // widest header. For example, an 80 px widest title with a 24 px band gives
                // nWidestKeyIndex 104, so the first candidate is 128.
                cellCount = System.Math.Max(nWidestKeyIndex + iBandHeight, longestCategory);
                // Without wrapping, all cells go in one row: nCountGrid columns and one row.
                longestCat = nCountGrid;
                longestText = 1;
                // HorizontalRowSpan wraps only when the single-row width cellCount*nCountGrid
                // exceeds SZ. Rows come from the ceiling of that width over SZ, capped at the cell
                // count, and columns are the floor of cells over rows. Rows then grow until
                // columns*rows covers every cell. Example: 7 cells with a ratio of 2.3 give 3 rows
                // and 2 columns, then rows rise to 4, so 8 slots hold 7 cells.
                if (cellCount * nCountGrid > SZ && LegendBoxLayout.HorizontalRowSpan == legend.m_layout)
                {
                    longestText = (int)(System.Math.Ceiling((float)(cellCount) * nCountGrid / SZ));    //With Decimals
                    if (longestText > nCountGrid)
                    {
                        longestText = nCountGrid;
                    }

                    longestCat = (int)(System.Math.Floor((float)(nCountGrid) / longestText));    //No Decimals
                    // Guarding on a positive column count keeps the while loop from spinning
                    // forever, since 0 times any row count never reaches nCountGrid.
                    if (0 < longestCat)
                    {
                        while (longestCat * longestText < nCountGrid)
                        {
                            longestText++;
                        }
                    }
                }
            }
            else if (LegendBoxLayout.Vertical == legend.m_layout ||
                     LegendBoxLayout.VerticalColumnSpan == legend.m_layout)
            {
                // Vertical layouts measure in pixels of height. nChartWidth, despite its name,
                // adds one iLineHeight per shown series or sector. nWidestKeyIndex keeps the
                // widest title without the band, which is added when cellCount is formed.
                int nChartWidth = 0;
                foreach (Arction.WPF.LightningChartUltimate.SeriesPolar.SeriesBasePolar pSerie in m_viewPolar.GetAllPolarSeries())
                {
                    if (pSerie.m_bShowInLegendBox)
                    {
                        Rectangle bounds = m_rd.MeasureText(pSerie.m_title.m_strTitleText, f);
                        nChartWidth += iLineHeight;

                        if (bounds.Width > nWidestKeyIndex)
                        {
                            nWidestKeyIndex = bounds.Width;
                        }
                    }
                }

                foreach (Arction.WPF.LightningChartUltimate.SeriesPolar.Sector pS in m_viewPolar.m_listSectors)
                {
                    if (pS.m_bShowInLegendBox)
                    {
                        Rectangle bounds = m_rd.MeasureText(pS.m_title.m_strTitleText, f);
                        nChartWidth += iLineHeight;

                        if (bounds.Width > nWidestKeyIndex)
                        {
                            nWidestKeyIndex = bounds.Width;
                        }
                    }
                }

                //For category box width
                int nCategoryWidth = 0;
                // Header detection matches the horizontal branch, but here headers add height
                // instead of cells.
                if (PolarLegendBoxCategorization.SeriesType == legend.m_enumCategorization)
                {
                    //Use these bools to indicate which categories are going to be shown
                    foreach (Arction.WPF.LightningChartUltimate.SeriesPolar.AreaSeriesPolar pSerie in m_viewPolar.m_listAreaSeriesPolar)
                    {
                        if (pSerie.m_bShowInLegendBox)
                        {
                            Rectangle bounds = m_rd.MeasureText("AreaSeriesPolar", c);
                            if (bounds.Width > longestCategory)
                            {
                                longestCategory = bounds.Width;
                            }
                            areaSeriesCat = true;
                            break;
                        }
                    }

                    foreach (PointLineSeriesPolar pSerie in m_viewPolar.m_listPolarLineSeries)
                    {
                        if (pSerie.m_bShowInLegendBox)
                        {
                            Rectangle bounds = m_rd.MeasureText("PointLineSeriesPolar", c);
                            if (bounds.Width > longestCategory)
                            {
                                longestCategory = bounds.Width;
                            }
                            lineSeriesCat = true;
                            break;
                        }
                    }

                    foreach (Arction.WPF.LightningChartUltimate.SeriesPolar.Sector pSerie in m_viewPolar.m_listSectors)
                    {
                        if (pSerie.m_bShowInLegendBox)
                        {
                            Rectangle bounds = m_rd.MeasureText("Sector", c);
                            if (bounds.Width > longestCategory)
                            {
                                longestCategory = bounds.Width;
                            }
                            sectorCat = true;
                            break;
                        }
                    }

                    //Size for the band
                    if (m_viewPolar.m_listAreaSeriesPolar.Count > 0)
                    {
                        nCategoryWidth += (iLineHeight);
                    }
                    if (m_viewPolar.m_listPolarLineSeries.Count > 0)
                    {
                        nCategoryWidth += (iLineHeight);
                    }
                    if (m_viewPolar.m_listSectors.Count > 0)
                    {
                        nCategoryWidth += (iLineHeight);
                    }
                }
                else if (PolarLegendBoxCategorization.Axes == legend.m_enumCategorization)
                {
                    foreach (AxisPolar axisPolar in m_viewPolar.m_listAxesPolar)
                    {
                        Rectangle bounds = m_rd.MeasureText(axisPolar.m_title.m_strTitleText, c);
                        if (bounds.Width > longestCategory)
                        {
                            longestCategory = bounds.Width;
                        }
                    }
                    // Axes mode adds one header line for every axis in the list.
                    nCategoryWidth += (m_viewPolar.m_listAxesPolar.Count * iLineHeight);
                }

                int nChartSize = nChartWidth + nCategoryWidth;
                cellCount = System.Math.Max(nWidestKeyIndex + iBandHeight, longestCategory);

                // nChartSize is the height of everything in one column, so dividing by iLineHeight
                // and truncating gives the line count. For example, 9 lines at 18 px give 162/18 =
                // 9 rows in a single column, and longestCat stays 1.
                longestText = (int)((float)nChartSize / (float)iLineHeight);
                // VerticalColumnSpan wraps only when the single-column height exceeds RZ. Columns
                // come from the ceiling of height over RZ, and rows from the height per column
                // divided by line height, truncated. Columns then grow until columns*rows reaches
                // the line count. Example: 7 lines of 20 px give 140; a ratio of 1.4 gives 2
                // columns and 3 rows (3.5 truncated); 6 < 7, so columns rise to 3.
                if (nChartSize > RZ && LegendBoxLayout.VerticalColumnSpan == legend.m_layout)
                {
                    longestCat = (int)(System.Math.Ceiling((float)nChartSize / RZ));    //With Decimals
                    longestText = (int)(nChartSize / (float)longestCat / iLineHeight);
                    // Guarding on a positive row count keeps the while loop from running forever
                    // when a column is shorter than one line.
                    if (0 < longestText)
                    {
                        while (longestCat * longestText < nChartSize / iLineHeight)
                        {
                            longestCat++;
                        }
                    }
                }
            }

            //For legend box's final position and size
            int nMeasureGridURY = 2 * iMargin + longestText * iLineHeight;
            // Both dimensions carry the margin twice, once per side. Height grows with rows and
            // width with columns times the common cell width.
            int nMeasureGridURX = 2 * iMargin + longestCat * cellCount;

            //Calculate legend's position, depending on its parent's bounds, where it will be drawn.
            PointInt iPos;
            {
                //Get coordinates to left upper corner of legend
                iPos = CalculateUpperLeftPosition(
                    legend.m_position,
                    legend.m_offset.m_iX,
                    legend.m_offset.m_iY,
                    legend.m_iBorderWidth,
                    legend.m_shadow,        //Legend's shadow is drawn under the legend, using same bounds. Take it into account.
                    nMeasureGridURX,
                    nMeasureGridURY);

                //Custom position.
                if (legend.m_bPositionCustomized)
                {
                    // A customized position replaces the anchored position entirely. The move
                    // offsets are added on top of the stored custom point.
                    iPos = new PointInt(
                        legend.m_iCustomPositionX + legend.m_iMoveOffsetX,
                        legend.m_iCustomPositionY + legend.m_iMoveOffsetY);
                }
            }

            //Finally draw area for legend.
            {
                // nRectX and CurYRect are the box's upper-left corner. Every cell coordinate below
                // is offset from them and from iMargin.
                int nRectX = iPos.X;
                int CurYRect = iPos.Y;

                //Calculate final color, if mouse highlight is enabled.
                if (MouseItemBase.ObjectMouseState.Idle != legend.MouseState)
                {
                    // Blink increments QZ and blends the fill color with BZ at 50. Simple maps
                    // both fill colors through GetCustomColor. Either change lasts only until the
                    // restore after the box is filled.
                    if (MouseOverHighlight.Blink == enumHighlightStyle)
                    {
                        QZ++;
                        legend.m_fill.m_color = Arction.WPF.LightningChartUltimate.ChartTools.CalcGradient(legend.m_fill.m_color, BZ, 50);
                    }
                    else if (MouseOverHighlight.Simple == enumHighlightStyle)
                    {
                        legend.m_fill.m_color = Arction.WPF.LightningChartUltimate.ChartTools.GetCustomColor(legend.m_fill.m_color);
                        legend.m_fill.m_colorGradient = Arction.WPF.LightningChartUltimate.ChartTools.GetCustomColor(legend.m_fill.m_colorGradient);
                    }
                }

                //Draw legend rectangle.
                FillRectangle(nRectX, CurYRect, nMeasureGridURX, nMeasureGridURY, iMargin, ref legend.m_borderRect, shadow, iBorderWidth, colorBorder, fill);

                //Make placement for table area
                legend.LegendxCalculatePlacementCustomizedLegend(nRectX, CurYRect, nMeasureGridURX, nMeasureGridURY);

                // Restoring the saved colors means repeated renders while the mouse stays over the
                // legend start from the original color each time, instead of compounding the
                // blend.
                legend.m_fill.m_color = fillColor;
                legend.m_fill.m_colorGradient = fillColorGradient;

                // iPLSeriesIndex indexes vLdxSLOBs and advances only on series cells.
                // index_iSeriesColorRect indexes vLdxBoxLines and advances on every cell, headers
                // included. The two stay aligned because header lines are added only to
                // vLdxBoxLines.
                int iPLSeriesIndex = 0;
                int index_iSeriesColorRect = 0;
                bool bNeedIteratePLSIndex = false;

                //BoxLines are strings before series title text.
                List<HeadAndURect> vLdxBoxLines = new List<HeadAndURect>();
                // Holds the series and sector objects in the same order as their non-header lines
                // in vLdxBoxLines.
                List<object> vLdxSLOBs = new List<object>();

                //First distribute seriestitles to boxlines.
                //Also store x coordinate where to calculate later series title positions.
                int iSeriesTitlesX = 0;

                {
                    // Nothing is laid out when there are no series and no sectors at all. The clip
                    // call at the end of the block still runs.
                    if (0 < m_viewPolar.GetAllPolarSeries().Count || 0 < m_viewPolar.m_listSectors.Count)
                    {
                        // SeriesType order is: area header then area series, line header then line
                        // series, sector header then sectors. A header is added only when its flag
                        // was set while measuring, and the leading '_' marks it as a header for
                        // the draw loops.
                        if (PolarLegendBoxCategorization.SeriesType == legend.m_enumCategorization)
                        {
                            if (areaSeriesCat)
                            {
                                //Add to box
                                vLdxBoxLines.Add(new HeadAndURect("_" + "AreaSeriesPolar", new RectangleF()));
                            }
                            foreach (Arction.WPF.LightningChartUltimate.SeriesPolar.AreaSeriesPolar pPolarSerie in m_viewPolar.m_listAreaSeriesPolar)
                            {
                                //Add to Box, note Index.
                                if (pPolarSerie.m_bShowInLegendBox)
                                {
                                    // Each shown series adds a title line and the object itself at
                                    // the same moment, which keeps vLdxBoxLines and vLdxSLOBs in
                                    // step.
                                    vLdxBoxLines.Add(new HeadAndURect(pPolarSerie.m_title.m_strTitleText, new RectangleF()));
                                    vLdxSLOBs.Add(pPolarSerie);
                                }
                            }

                            if (lineSeriesCat)
                            {
                                vLdxBoxLines.Add(new HeadAndURect("_" + "PointLineSeriesPolar", new RectangleF()));
                            }
                            foreach (PointLineSeriesPolar pPolarSerie in m_viewPolar.m_listPolarLineSeries)
                            {
                                //Add to Box, note Index.
                                if (pPolarSerie.m_bShowInLegendBox)
                                {
                                    vLdxBoxLines.Add(new HeadAndURect(pPolarSerie.m_title.m_strTitleText, new RectangleF()));
                                    vLdxSLOBs.Add(pPolarSerie);
                                }
                            }

                            if (sectorCat)
                            {
                                vLdxBoxLines.Add(new HeadAndURect("_" + "Sector", new RectangleF()));
                            }
                            foreach (Arction.WPF.LightningChartUltimate.SeriesPolar.Sector pSectorSerie in m_viewPolar.m_listSectors)
                            {
                                //Add to Box, note Index.
                                if (pSectorSerie.m_bShowInLegendBox)
                                {
                                    vLdxBoxLines.Add(new HeadAndURect(pSectorSerie.m_title.m_strTitleText, new RectangleF()));
                                    vLdxSLOBs.Add(pSectorSerie);
                                }
                            }
                        }
                        else if (PolarLegendBoxCategorization.Axes == legend.m_enumCategorization)
                        {
                            foreach (AxisPolar axisPolar in m_viewPolar.m_listAxesPolar)
                            {
                                // In Axes mode, each axis header is followed by its visible series
                                // and then its sectors shown in the legend.
                                vLdxBoxLines.Add(new HeadAndURect("_" + axisPolar.m_title.m_strTitleText, new RectangleF()));
                                //Add here all its' series that are marked visible for legend
                                List<SeriesBasePolar> listAllSeries = m_viewPolar.GetAllPolarSeries(axisPolar);
                                foreach (SeriesBasePolar polarSerie in listAllSeries)
                                {
                                    //Add to Box, note Index.
                                    if (polarSerie.m_bShowInLegendBox)
                                    {
                                        vLdxBoxLines.Add(new HeadAndURect(polarSerie.m_title.m_strTitleText, new RectangleF()));
                                        vLdxSLOBs.Add(polarSerie);
                                    }
                                }
                                foreach (Arction.WPF.LightningChartUltimate.SeriesPolar.Sector pSector in m_viewPolar.m_listSectors)
                                {
                                    // Sectors are matched to an axis by reference on AssignedAxis.
                                    // A sector whose axis is not in m_listAxesPolar gets no line.
                                    if (pSector.AssignedAxis == axisPolar && pSector.m_bShowInLegendBox)
                                    {
                                        vLdxBoxLines.Add(new HeadAndURect(pSector.m_title.m_strTitleText, new RectangleF()));
                                        vLdxSLOBs.Add(pSector);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without categorization there are no header lines: series come first,
                            // then sectors.
                            foreach (SeriesBasePolar polarSerie in m_viewPolar.GetAllPolarSeries())
                            {
                                //Add to Box, note Index.
                                if (polarSerie.m_bShowInLegendBox)
                                {
                                    vLdxBoxLines.Add(new HeadAndURect(polarSerie.m_title.m_strTitleText, new RectangleF()));
                                    vLdxSLOBs.Add(polarSerie);
                                }
                            }
                            foreach (Arction.WPF.LightningChartUltimate.SeriesPolar.Sector pSector in m_viewPolar.m_listSectors)
                            {
                                //Add to Box, note Index.
                                if (pSector.m_bShowInLegendBox)
                                {
                                    vLdxBoxLines.Add(new HeadAndURect(pSector.m_title.m_strTitleText, new RectangleF()));
                                    vLdxSLOBs.Add(pSector);
                                }
                            }
                        }

                        // The horizontal fill is row-major. iY runs over rows and iX over columns,
                        // so cells run left to right and then wrap to the next row.
                        if (LegendBoxLayout.Horizontal == legend.m_layout || LegendBoxLayout.HorizontalRowSpan == legend.m_layout)
                        {
                            List<TextRenderItem> vLdxLegendBand = new List<TextRenderItem>();
                            for (int iY = 0; iY < longestText; iY++)
                            {
                                for (int iX = 0; iX < longestCat; iX++)
                                {

                                    // break leaves only the inner loop. Later outer passes break
                                    // immediately, so spare grid slots stay empty.
                                    if (index_iSeriesColorRect >= vLdxBoxLines.Count)
                                    {
                                        break;
                                    }
                                    if (vLdxBoxLines[index_iSeriesColorRect].Head != null &&
                                        vLdxBoxLines[index_iSeriesColorRect].Head.Length > 0 && vLdxBoxLines[index_iSeriesColorRect].Head[0] == '_')
                                    {
                                        // Header cells do not use up a vLdxSLOBs entry. They are
                                        // drawn at the cell's left edge in the category font and
                                        // color, with the leading '_' stripped.
                                        bNeedIteratePLSIndex = false;

                                        //Remove the leading '_' from the string
                                        string strTemp = vLdxBoxLines[index_iSeriesColorRect].Head.Substring(1, vLdxBoxLines[index_iSeriesColorRect].Head.Length - 1);
                                        //draw category name
                                        vLdxLegendBand.Add(new TextRenderItem(legend, null, strTemp, new PointFloat(iMargin + iX * cellCount + nRectX, iMargin + iY * iLineHeight + CurYRect), c, legend.m_colorCategory, Alignment.Far, Alignment.Far, 0.0, ref vLdxBoxLines[index_iSeriesColorRect].URect));
                                    }
                                    else
                                    {
                                        bNeedIteratePLSIndex = true;

                                        Color fontSeriesTitleColor = legend.m_colorSeriesTitle;
                                        // With m_bUseSeriesTitlesColors on, the title color comes
                                        // from the object's own title. Any object that is not one
                                        // of the three checked types keeps
                                        // legend.m_colorSeriesTitle.
                                        if (legend.m_bUseSeriesTitlesColors)
                                        {
                                            Arction.WPF.LightningChartUltimate.SeriesPolar.AreaSeriesPolar polarAreaSerie = vLdxSLOBs[iPLSeriesIndex] as Arction.WPF.LightningChartUltimate.SeriesPolar.AreaSeriesPolar;
                                            Arction.WPF.LightningChartUltimate.SeriesPolar.PointLineSeriesPolar pointLineSerie = vLdxSLOBs[iPLSeriesIndex] as Arction.WPF.LightningChartUltimate.SeriesPolar.PointLineSeriesPolar;
                                            Arction.WPF.LightningChartUltimate.SeriesPolar.Sector sectorSerie = vLdxSLOBs[iPLSeriesIndex] as Arction.WPF.LightningChartUltimate.SeriesPolar.Sector;

                                            if (polarAreaSerie != null)
                                            {
                                                fontSeriesTitleColor = polarAreaSerie.m_title.m_color;
                                            }
                                            else if (pointLineSerie != null)
                                            {
                                                fontSeriesTitleColor = pointLineSerie.m_title.m_color;
                                            }
                                            else if (sectorSerie != null)
                                            {
                                                fontSeriesTitleColor = sectorSerie.m_title.m_color;
                                            }
                                        }

                                        // For row iY, the row center is iMargin + iY*iLineHeight +
                                        // CurYRect + iLineHeight/2, and nPlacementY, 7 px above
                                        // it, becomes the checkbox top. The title starts
                                        // iBandHeight right of the cell edge. The 20 px color icon
                                        // starts 24 px left of the title, and the checkbox sits a
                                        // further YV + 4 px left. Example: a cell edge at 100 with
                                        // a 53 px band puts the title at 153 and the icon at 129.
                                        int nPlacementY = iMargin + iY * iLineHeight + CurYRect + iLineHeight / 2 - 7;
                                        iSeriesTitlesX = iMargin + iX * cellCount + iBandHeight + nRectX;
                                        int nBoxAreaHeightHlSize = iSeriesTitlesX - 20 - 4 - YV - 4;
                                        // Subtracting half the title font height from the row
                                        // center places the title text vertically centered in its
                                        // row.
                                        int nTextBandStartYForDividerLines = iMargin + iY * iLineHeight + CurYRect + iLineHeight / 2 - iSeriesTitleTextHeight / 2;

                                        // Arguments by role: checkbox x, checkbox y and YV as the
                                        // checkbox size; icon left edge and row center; icon width
                                        // 20 and line height as icon height; then the title x and
                                        // y.
                                        DrawLegendxChartBandWithCheckBox(legend, vLdxSLOBs[iPLSeriesIndex], vLdxBoxLines[index_iSeriesColorRect].Head, fontSeriesTitleColor, f,
                                             nBoxAreaHeightHlSize, nPlacementY, YV,
                                             iSeriesTitlesX - 20 - 4, iMargin + iY * iLineHeight + iLineHeight / 2 + CurYRect,
                                             20, iLineHeight, iSeriesTitlesX, nTextBandStartYForDividerLines, legend.m_bShowCheckboxes, ref vLdxLegendBand);

                                    }
                                    // Only series cells consume an object, so the index into
                                    // vLdxSLOBs moves only after one of them.
                                    if (bNeedIteratePLSIndex)
                                    {
                                        iPLSeriesIndex++;
                                    }

                                    //Increment overall serie index
                                    index_iSeriesColorRect++;
                                }
                            }
                            // The whole band list is handed to CalculateMouseAreaRectangles once,
                            // after every cell has been queued.
                            m_rd.CalculateMouseAreaRectangles(vLdxLegendBand);
                        }
                        else if (LegendBoxLayout.Vertical == legend.m_layout || LegendBoxLayout.VerticalColumnSpan == legend.m_layout)
                        {
                            List<TextRenderItem> vLdxLegendBand = new List<TextRenderItem>();
                            // The vertical fill is column-major. iX is the outer loop and iY the
                            // inner one, so cells run top to bottom and then move to the next
                            // column. Apart from that order, the per-cell work matches the
                            // horizontal branch.
                            for (int iX = 0; iX < longestCat; iX++)
                            {
                                for (int iY = 0; iY < longestText; iY++)
                                {
                                    if (index_iSeriesColorRect >= vLdxBoxLines.Count)
                                    {
                                        break;
                                    }

                                    if (vLdxBoxLines[index_iSeriesColorRect].Head != null && vLdxBoxLines[index_iSeriesColorRect].Head.Length > 0 && vLdxBoxLines[index_iSeriesColorRect].Head[0] == '_')
                                    {
                                        bNeedIteratePLSIndex = false;
                                        //Remove the leading '_' from the string
                                        string strTemp = vLdxBoxLines[index_iSeriesColorRect].Head.Substring(1, vLdxBoxLines[index_iSeriesColorRect].Head.Length - 1);
                                        //draw category name
                                        vLdxLegendBand.Add(new TextRenderItem(legend, null, strTemp, new PointFloat(iMargin + iX * cellCount + nRectX, iMargin + iY * iLineHeight + CurYRect), c, legend.m_colorCategory, Alignment.Far, Alignment.Far, 0.0, ref vLdxBoxLines[index_iSeriesColorRect].URect));
                                    }
                                    else
                                    {
                                        bNeedIteratePLSIndex = true;

                                        Color fontSeriesTitleColor = legend.m_colorSeriesTitle;
                                        if (legend.m_bUseSeriesTitlesColors)
                                        {
                                            Arction.WPF.LightningChartUltimate.SeriesPolar.AreaSeriesPolar polarAreaSerie = vLdxSLOBs[iPLSeriesIndex] as Arction.WPF.LightningChartUltimate.SeriesPolar.AreaSeriesPolar;
                                            Arction.WPF.LightningChartUltimate.SeriesPolar.PointLineSeriesPolar pointLineSerie = vLdxSLOBs[iPLSeriesIndex] as Arction.WPF.LightningChartUltimate.SeriesPolar.PointLineSeriesPolar;
                                            Arction.WPF.LightningChartUltimate.SeriesPolar.Sector sectorSerie = vLdxSLOBs[iPLSeriesIndex] as Arction.WPF.LightningChartUltimate.SeriesPolar.Sector;

                                            if (polarAreaSerie != null)
                                            {
                                                fontSeriesTitleColor = polarAreaSerie.m_title.m_color;
                                            }
                                            else if (pointLineSerie != null)
                                            {
                                                fontSeriesTitleColor = pointLineSerie.m_title.m_color;
                                            }
                                            else if (sectorSerie != null)
                                            {
                                                fontSeriesTitleColor = sectorSerie.m_title.m_color;
                                            }
                                        }

                                        // Same geometry as the horizontal branch: the checkbox top
                                        // is 7 px above the row center, and the title starts
                                        // iBandHeight right of the cell edge.
                                        int nPlacementY = iMargin + iY * iLineHeight + CurYRect + iLineHeight / 2 - 7;
                                        int textAreaStartX = iMargin + iX * cellCount + iBandHeight + nRectX;
                                        int nTextBandStartYForDividerLines = iMargin + iY * iLineHeight + CurYRect + iLineHeight / 2 - iSeriesTitleTextHeight / 2;

                                        int nBoxAreaHeightHlSize = textAreaStartX - 20 - 4 - YV - 4;
                                        DrawLegendxChartBandWithCheckBox(legend, vLdxSLOBs[iPLSeriesIndex], vLdxBoxLines[index_iSeriesColorRect].Head, fontSeriesTitleColor, f,
                                            nBoxAreaHeightHlSize, nPlacementY, YV, textAreaStartX - 20 - 4, iMargin + iY * iLineHeight + iLineHeight / 2 + CurYRect,
                                            20, iLineHeight, textAreaStartX, nTextBandStartYForDividerLines, legend.m_bShowCheckboxes, ref vLdxLegendBand);

                                    }
                                    if (bNeedIteratePLSIndex)
                                    {
                                        iPLSeriesIndex++;
                                    }

                                    //Increment overall serie index
                                    index_iSeriesColorRect++;
                                }
                            }
                            // As in the horizontal branch, the band list is handed to
                            // CalculateMouseAreaRectangles once, after every cell has been queued.
                            m_rd.CalculateMouseAreaRectangles(vLdxLegendBand);
                        }
                    }

                    // Runs whenever the legend is visible, even when nothing was laid out, and
                    // hands the renderer an empty rectangle as the clip.
                    m_rd.SetClipRectangle(new RectangleF());
                }
            }
        }

        /// <summary>
        /// Queues one legend entry for a series or sector: its icon when m_bShowIcons is on, its
        /// title text, and its checkbox. By role, placeHeightHighlight and Height are the
        /// checkbox's x and y, and RectSize is its size. iStartX and iStartY are the icon's left
        /// edge and vertical center. ColorRectSize and Separator are the icon's width and height.
        /// iStartDividerLinesX and nStartDividerLinesY place the title. Title text goes into Lines,
        /// while icons and the checkbox go to the renderer.
        /// </summary>
        private void DrawLegendxChartBandWithCheckBox(LegendBoxBase legend, object slo, string str, Color fColor, Font f, int placeHeightHighlight, int Height, int RectSize,
            int iStartX, int iStartY, int ColorRectSize, int Separator, int iStartDividerLinesX, int nStartDividerLinesY, bool bDrawCheckMark, ref List<TextRenderItem> Lines)
        {

            if (m_viewPolar.m_legendBox.m_bShowIcons)
            {
                //Draw the LegendBoxPolar icons
                if (slo is Arction.WPF.LightningChartUltimate.SeriesPolar.SeriesBasePolar)
                {
                    // Area-fill, line and point icons can stack for one series. Each is cached on
                    // the series and rebuilt only when it is missing or when the legend position
                    // is customized, so a customized legend rebuilds its icons on every pass.
                    Arction.WPF.LightningChartUltimate.SeriesPolar.SeriesBasePolar plSerie = slo as Arction.WPF.LightningChartUltimate.SeriesPolar.SeriesBasePolar;

                    if (slo is Arction.WPF.LightningChartUltimate.SeriesPolar.AreaSeriesPolar)
                    {
                        if (null == plSerie.m_paintPictureIconAreaFill ||
                            m_viewPolar.m_legendBox.m_bPositionCustomized)
                        {
                            // The fill icon spans ColorRectSize by Separator around the icon's
                            // middle, and uses the series fill color for both of its colors.
                            plSerie.m_paintPictureIconAreaFill = m_rd.CacheFillPaint(new PointFloat(0.5f, 0.5f), new PointFloat(iStartX + ColorRectSize / 2f, iStartY), ColorRectSize, Separator, 0, (slo as Arction.WPF.LightningChartUltimate.SeriesPolar.AreaSeriesPolar).m_fillColor, (slo as Arction.WPF.LightningChartUltimate.SeriesPolar.AreaSeriesPolar).m_fillColor);
                        }

                        //Add earlier initiated graphics object to PaintList
                        m_rd.AddPaintSceneToPaintList(plSerie.m_paintPictureIconAreaFill);
                    }
                    if (plSerie.m_bLineVisible)
                    {
                        //Don't Recalculate if precalculation exists.
                        if (null == plSerie.m_paintPictureIconLine ||
                            m_viewPolar.m_legendBox.m_bPositionCustomized)
                        {
                            // The joint mitering is forced to Mitered only while the two-point
                            // icon line is built, then put back, so the series' own line style is
                            // unchanged afterwards.
                            LineJointMitering prevJmter = plSerie.m_lineStyle.m_enumJointMitering;
                            plSerie.m_lineStyle.m_enumJointMitering = LineJointMitering.Mitered;
                            plSerie.m_paintPictureIconLine = m_rd.CalculatePaintToPicturePolylineXY(
                                new PointFloat[] { new PointFloat(iStartX, iStartY), new PointFloat(iStartX + ColorRectSize, iStartY) },
                                false, plSerie.m_lineStyle, true, false);
                            plSerie.m_lineStyle.m_enumJointMitering = prevJmter;
                        }

                        //Add earlier initiated graphics object to PaintList
                        m_rd.AddPaintSceneToPaintList(plSerie.m_paintPictureIconLine);
                    }
                    if (plSerie.m_bPointsVisible)
                    {
                        if (Shape.Bitmap == plSerie.m_pointStyle.m_enumShape)
                        {
                            //Recalculate BitmapColorMap.
                            if (null == plSerie.m_pointStyle.m_ldxBitmapData ||
                                m_rd.CalculateBitmapColorMap(plSerie.m_pointStyle.m_ldxBitmapData))
                            {
                                plSerie.m_pointStyle.m_ldxBitmapData = m_rd.CalculateBitmapDataObject(plSerie.m_pointStyle.m_bitmapImage, plSerie.m_pointStyle.m_btBitmapAlphaLevel, false);
                            }
                        }

                        //Don't Recalculate if precalculation exists.
                        if (null == plSerie.m_paintPictureIconPoint ||
                            m_viewPolar.m_legendBox.m_bPositionCustomized)
                        {
                            //Points are normalized to max size (point size), use half size to form color key icons.
                            float fPointSizeX = plSerie.m_pointStyle.m_fWidth;
                            float fPointSizeY = plSerie.m_pointStyle.m_fHeight;

                            // Temporarily shrinks the marker to two thirds of the icon. A 20 px
                            // icon and an 18 px line height give 13.33 by 12, centered at iStartX
                            // + 10 because of integer division. The saved size is restored right
                            // after, so the series' own marker size is unchanged.
                            plSerie.m_pointStyle.m_fWidth = 2f * ColorRectSize / 3;
                            plSerie.m_pointStyle.m_fHeight = 2f * Separator / 3;
                            plSerie.m_paintPictureIconPoint = m_rd.CalculatePaintToPicturePoints(
                                new PointFloat[] { new PointFloat(iStartX + ColorRectSize / 2, iStartY) },
                                plSerie.m_pointStyle, !plSerie.m_bMouseInteraction, false);
                            plSerie.m_pointStyle.m_fWidth = fPointSizeX;
                            plSerie.m_pointStyle.m_fHeight = fPointSizeY;
                        }
                        // The point icon is queued with the switch set to true and then set back
                        // to false, matching the state set at the start of the legend pass.
                        m_rd.AddListToRenderingList(true);
                        //Add earlier calculated marker icon.
                        m_rd.AddPaintSceneToPaintList(plSerie.m_paintPictureIconPoint);
                        m_rd.AddListToRenderingList(false);
                    }

                    // The title rectangle's size is measured only while the rectangle is Empty.
                    // Later calls keep that width and height and only move the rectangle to the
                    // current title position.
                    if (plSerie.m_legendBoxCheckBoxInfo.m_titleRect == Rectangle.Empty)
                    {
                        plSerie.m_legendBoxCheckBoxInfo.m_titleRect = m_rd.MeasureText(str, f);
                    }

                    plSerie.m_legendBoxCheckBoxInfo.m_titleRect.X = iStartDividerLinesX;
                    plSerie.m_legendBoxCheckBoxInfo.m_titleRect.Y = nStartDividerLinesY;
                }
                else if (slo is Arction.WPF.LightningChartUltimate.SeriesPolar.Sector)
                {
                    //Draws the legend icons for the Sector series
                    Arction.WPF.LightningChartUltimate.SeriesPolar.Sector plSector = slo as Arction.WPF.LightningChartUltimate.SeriesPolar.Sector;
                    // The sector icon fill follows the same caching rule as the series icons: it
                    // is rebuilt when missing or when the legend position is customized.
                    if (null == plSector.m_fillLegendIcon ||
                        m_viewPolar.m_legendBox.m_bPositionCustomized)
                    {
                        plSector.m_fillLegendIcon = Fill.CopyFill(plSector.m_fill, true);
                        if (plSector.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
                        {
                            // The Stretch layout is set on m_fillLegendIcon only, so
                            // plSector.m_fill keeps its own bitmap layout.
                            plSector.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;
                        }
                    }
                    Rectangle sectorRect = new Rectangle(iStartX, iStartY - Separator / 2, ColorRectSize, Separator);
                    // The fill is inset 3 px on each side of the icon width and takes its vertical
                    // extent from the checkbox y and size (Height, RectSize). sectorRect covers
                    // the full icon cell, centered on iStartY.
                    DrawFillToRectangle(new RectangleF(iStartX + 3, Height, ColorRectSize - 6, RectSize), plSector.m_fillLegendIcon, true, sectorRect);

                    //Add seriestitle divider line.
                    m_rd.DrawRectangleOutsideOfScreen(new RectangleF(iStartX, Height + RectSize - 2, ColorRectSize, 2), Color.Black);

                    //Calculate size for the seriestitle
                    if (plSector.m_legendBoxCheckBoxInfo.m_titleRect == Rectangle.Empty)
                    {
                        plSector.m_legendBoxCheckBoxInfo.m_titleRect = m_rd.MeasureText(str, f);
                    }
                    plSector.m_legendBoxCheckBoxInfo.m_titleRect.X = iStartDividerLinesX;
                    plSector.m_legendBoxCheckBoxInfo.m_titleRect.Y = nStartDividerLinesY;
                }
            }
            else
            {
                // Without icons, the title moves left by the icon width so it takes the space the
                // icon would have used.
                iStartDividerLinesX -= ColorRectSize;
            }

            //Add seriestitle to draw queue.
            RectangleF U = RectangleF.Empty;
            if (slo is Arction.WPF.LightningChartUltimate.SeriesPolar.SeriesBasePolar)
            {
                Arction.WPF.LightningChartUltimate.SeriesPolar.SeriesBasePolar pSerie = slo as Arction.WPF.LightningChartUltimate.SeriesPolar.SeriesBasePolar;
                // && binds tighter than ||, so the title is highlighted in two cases: when it is
                // moused over with m_bHighlightSeriesWhenMouseOverTitle on, or whenever the object
                // is highlighted, whatever that flag says.
                if (pSerie.MouseState == MouseItemBase.ObjectMouseState.IdleMouseOver && legend.m_bHighlightSeriesWhenMouseOverTitle ||
                   pSerie.IsHighlighted)
                {
                    fColor = legend.m_colorHighlightSeriesTitle;
                }
            }
            else if (slo is Arction.WPF.LightningChartUltimate.SeriesPolar.Sector)
            {
                Arction.WPF.LightningChartUltimate.SeriesPolar.Sector pSector = slo as Arction.WPF.LightningChartUltimate.SeriesPolar.Sector;
                if (pSector.MouseState == MouseItemBase.ObjectMouseState.IdleMouseOver && legend.m_bHighlightSeriesWhenMouseOverTitle ||
                    pSector.IsHighlighted)
                {
                    fColor = legend.m_colorHighlightSeriesTitle;
                }
            }
            // The title item takes a local empty rectangle by ref, so any bounds written into it
            // stay local. The series keeps only the m_titleRect set above.
            Lines.Add(new TextRenderItem(m_viewPolar.m_legendBox, null, str, new PointFloat(iStartDividerLinesX, nStartDividerLinesY), f, fColor, Alignment.Far, Alignment.Far, 0.0, ref U));

            //Draw checkbox
            if (bDrawCheckMark)
            {
                // An object that is neither a series nor a sector gets an unchecked box and no
                // stored rectangle, because bChartVisible stays false.
                bool bChartVisible = false;

                if (slo is Arction.WPF.LightningChartUltimate.SeriesPolar.SeriesBasePolar)
                {
                    // The checkbox rectangle is written back onto the object on every pass, and
                    // the box is drawn checked when the object's m_bVisible is true.
                    bChartVisible = (slo as Arction.WPF.LightningChartUltimate.SeriesPolar.SeriesBasePolar).m_bVisible;
                    (slo as Arction.WPF.LightningChartUltimate.SeriesPolar.SeriesBasePolar).m_legendBoxCheckBoxInfo.m_Rect = new Rectangle(placeHeightHighlight, Height, RectSize, RectSize);
                }
                else if (slo is Arction.WPF.LightningChartUltimate.SeriesPolar.Sector)
                {
                    bChartVisible = (slo as Arction.WPF.LightningChartUltimate.SeriesPolar.Sector).m_bVisible;
                    (slo as Arction.WPF.LightningChartUltimate.SeriesPolar.Sector).m_legendBoxCheckBoxInfo.m_Rect = new Rectangle(placeHeightHighlight, Height, RectSize, RectSize);
                }

                m_rd.DrawLegendxSeriesCheckBox(placeHeightHighlight, Height, RectSize, 2, bChartVisible,
                    m_viewPolar.m_legendBox.m_colorCheckBox, m_viewPolar.m_legendBox.m_colorCheckMark);
            }
        }
        //Axis title
        private TextRenderItem TitlePolarAxisTitle(AxisPolar axisPolar, Arction.WPF.LightningChartUltimate.Titles.PolarAxisTitle polarAxisTitle, PointFloat cPSCenter, double dDiameter, double angle, ref List<TextRenderItem> vLdxLinesIn)
        {
            // Builds one polar axis title. It starts at the polar center, moves vertically by
            // alignment, then moves out along x by the inner radius plus a share of the ring
            // width. It rotates that point by angle and adds the shadow items and then the title
            // to vLdxLinesIn. Both text alignments stay Center.
            Alignment enumVAlignment = Alignment.Center;
            Alignment eHAlignment = Alignment.Center;

            float x = cPSCenter.X;
            float y = cPSCenter.Y;
            // textHeight stays 0, so Top and Bottom alignment move the point by
            // m_iDistanceFromAxis alone. Any other vertical alignment leaves it where it is.
            int textHeight = 0;
            int titleRadialOffsetPixels = 0;

            //Decrease by distance
            switch (polarAxisTitle.m_enumVertAlign)
            {
                case AlignmentVertical.Top:
                    y -= textHeight + polarAxisTitle.m_iDistanceFromAxis;
                    break;
                case AlignmentVertical.Bottom:
                    y += textHeight + polarAxisTitle.m_iDistanceFromAxis;
                    break;
            }

            //Title radial offset percentage
            int innerCircleRadius = (int)(axisPolar.m_innerCircleRadiusPercentage * dDiameter / 200.0);
            int DCalcMargin = (int)(dDiameter / 2.0 - innerCircleRadius);

            titleRadialOffsetPixels = polarAxisTitle.m_iRadialOffsetPercentage * DCalcMargin / 100;
            x += innerCircleRadius + titleRadialOffsetPixels;

            //Rotate the point around the axis center
            double dRotAngle = angle;
            PointFloat cPointToRotate = new PointFloat(x, y);
            // Only the anchor point is rotated here. The text's own rotation is worked out
            // separately just below.
            AxisPolar.RotatePointByAngle(cPSCenter, ref cPointToRotate, dRotAngle);

            // The title's m_dAngle is converted to radians and added to the axis angle, or
            // subtracted on a reversed axis. The sum is converted to degrees for the text item.
            // For example, an axis angle of 0 and a title angle of 90 give 90, or -90 when the
            // axis is reversed.
            if (axisPolar.m_bReversed)
            {
                dRotAngle -= MathRoutines.DegreesAsRadians(polarAxisTitle.m_dAngle);
            }
            else
            {
                dRotAngle += MathRoutines.DegreesAsRadians(polarAxisTitle.m_dAngle);
            }

            dRotAngle = MathRoutines.RadiansAsDegrees(dRotAngle);
            // The rotated coordinates are truncated to whole pixels.
            x = (int)(cPointToRotate.X);
            y = (int)(cPointToRotate.Y);

            PointFloat p = new PointFloat(x, y);
            // A customized title replaces the computed point with CalculateLabelPixelPoint on
            // m_customPosition.X, but keeps the rotation angle computed above.
            if (polarAxisTitle.m_bPositionCustomized)
            {
                p = CalculateLabelPixelPoint(polarAxisTitle, polarAxisTitle.m_customPosition.X);
            }

            if (null == polarAxisTitle.m_font.m_fontWinforms)
            {
                polarAxisTitle.m_font.UpdateFont();
            }

            // The text item is given m_textRect by ref, so the title's own rectangle is handed to
            // the item that is queued.
            TextRenderItem rect = new TextRenderItem(polarAxisTitle, polarAxisTitle, polarAxisTitle.m_strTitleText, p, polarAxisTitle.m_font.m_fontWinforms, polarAxisTitle.m_color, eHAlignment,
                enumVAlignment, dRotAngle, ref polarAxisTitle.m_textRect);
            // The mouse-over color applies only when this title is the view's current mouse-over
            // item and its highlight style is not None.
            if (m_viewPolar.MouseOverTarget.Item == polarAxisTitle)
            {
                if (MouseOverHighlight.None != polarAxisTitle.m_mouseHighlight)
                {
                    rect.TextColor = CalculateMouseOverHlColor(polarAxisTitle);
                }
            }

            //Add shadow, if any
            vLdxLinesIn.AddRange(polarAxisTitle.m_shadow.CalculateStringShadow(rect));

            //Add rect itself.
            vLdxLinesIn.Add(rect);
            return rect;
        }

        /// <summary>
        /// The three callbacks ignore their state argument and forward to RefreshChart, m_rd.Paint
        /// and m_rd.Present respectively.
        /// </summary>
        private void RefreshCallback(object state)
        {
            RefreshChart();
        }

        private void PaintCallback(object state)
        {
            m_rd.Paint();
        }

        private void PresentCallback(object state)
        {
            m_rd.Present();
        }

        /// <summary>
        /// Starts QAB only when it is non-null, so calling this while QAB is unset does nothing.
        /// </summary>
        private void OnRenderTimerShouldStart()
        {
            if (QAB != null)
            {
                QAB.Start();
            }
        }

        /// <summary>
        /// Each handler type receives the chart instance as an argument. BeforeRendering adds the
        /// width and height, and ChartError adds the error type, description, details, source
        /// object and timestamp.
        /// </summary>
        [Description("Delegate for event AfterRendering.")]
        public delegate void AfterRenderingHandler(LightningChartUltimate chart);

        [Description("Delegate for event BeforeRendering.")]
        public delegate void BeforeRenderingHandler(LightningChartUltimate chart, int width, int height);

        [Description("Delegate for ChartError event.")]
        public delegate void ChartErrorHandler(ErrorType errorType, string errorDescription, string details, LightningChartUltimate chart, object source, DateTime timeStamp);
    }
}
