/*
 * Lays out and draws the XY view's legend box for one pass. It first measures the legend fonts and
 * every paletted item (intensity series, then persistent intensity layers) to get the item height
 * and the three-state box geometry. A helper then gives the grid of columns and rows and the item
 * width, from which the box's pixel size follows. When that size differs from the previous pass,
 * m_viewXY.MOB() is called and the new size is stored. The box is then positioned, its fill is
 * highlighted for hover, its frame is drawn and its fill is restored. Finally a listing of
 * category headers and series entries is built and walked cell by cell to draw icons, checkboxes
 * and scales, and all text is drawn in one batch.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;

using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.Titles;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;

namespace Arction.WPF.LightningChartUltimate
{
    public sealed partial class LightningChartUltimate : ContentControl, IChartNode
    {
        /// <summary>
        /// Returns without drawing when the view has no legend box or it is hidden. The stages
        /// below run in a fixed order because each one consumes values produced by the stage before
        /// it: measurement feeds sizing, sizing feeds positioning, and positioning feeds drawing.
        /// </summary>
        private void _fnFirstStep_Legend2()
        {
            if (m_viewXY.m_legendBox == null || !m_viewXY.m_legendBox.m_bVisible)
                return;

            // Copies the graph rectangle field by field so it can be written back into
            // m_viewXY.m_rectGraph once the listing has been drawn, whether or not anything was
            // listed.
            Rectangle rectOld = new Rectangle(m_viewXY.m_rectGraph.X, m_viewXY.m_rectGraph.Y, m_viewXY.m_rectGraph.Width, m_viewXY.m_rectGraph.Height);
            m_rd.SetDefaultTransform(false);

            LegendBoxXY lb = m_viewXY.m_legendBox;
            // Padding between the box edge and its item grid: 5 pixels plus the border width. It
            // is added on both sides, so a border of 2 gives 7 and grows each box dimension by 14
            // pixels.
            int WIDTH_SPACE_MID = 5 + lb.m_iBorderWidth;

            // The same series list feeds both the category counting helper and the plain listing
            // further down, so both see the series in one order.
            IList<SeriesBaseXY> all2DSeries = m_viewXY.GetAll2DSeries();
            //
            string s = ":";
            // Each localized type name is wrapped in a colon on both sides. The same strings go to
            // the counting helper and the listing helper so their texts match.
            string strType2D = s + Strings.Type2D + s;
            string strType3D = s + Strings.Type3D + s;
            string strTypeLine = s + Strings.TypeLine + s;
            string strTypePoint = s + Strings.TypePoint + s;
            string strTypeDot = s + Strings.TypeDot + s;
            string strTypeScatter = s + Strings.TypeScatter + s;
            string strTypeEnvelope = s + Strings.TypeEnvelope + s;
            string strTypeRibbon = s + Strings.TypeRibbon + s;
            string strTypeStepRibbon = s + Strings.TypeStepRibbon + s;
            string strTypeCandlestick = s + Strings.TypeCandlestick + s;
            string strTypeIntensity = s + Strings.TypeIntensity + s;
            string strTypeBand = s + Strings.TypeBand + s;
            //
            int iMaxWidth = 0;
            // These maxima start at zero and are raised only by the measuring helper through its
            // ref arguments. When no paletted item is measured they stay zero.
            int iMaxHeight = 0;
            int iMaxItemWidth_allSeries = 0;
            int iIntensityItemWidth = 0;
            int iMaxIntensityHeight = 0;
            int iMaxIntensityWidth = 0;

            // Filled by _fnFLB_GetThreeStateBoxPos after measurement and later passed by ref into
            // each intensity drawing call.
            PointInt ptThreeStatesBoxPos = new PointInt();
            PointInt ptRearThreeBoxSize = new PointInt();
            PointInt ptCenterThreeBoxSize = new PointInt();

            #region Assign current font heights for minimum item height calculations

            // Each of the four legend fonts has _fnSetAxisTickFont called while its m_fontWinforms
            // is still null. This happens before the Font objects are read below for measuring.
            if (lb.m_fontSeriesTitle.m_fontWinforms == null)
                lb.m_fontSeriesTitle._fnSetAxisTickFont();
            if (lb.m_fontCategory.m_fontWinforms == null)
                lb.m_fontCategory._fnSetAxisTickFont();

            if (lb.m_fontUnitsText.m_fontWinforms == null)
                lb.m_fontUnitsText._fnSetAxisTickFont();
            if (lb.m_fontValueText.m_fontWinforms == null)
                lb.m_fontValueText._fnSetAxisTickFont();

            Font fontSeriesText = lb.m_fontSeriesTitle.m_fontWinforms;
            Font fontCategory = lb.m_fontCategory.m_fontWinforms;

            Font fontUnitsText = lb.m_fontUnitsText.m_fontWinforms;
            Font fontValueText = lb.m_fontValueText.m_fontWinforms;

            #endregion

            int iPositionX = 0;
            int iPositionY = 0;

            #region Widths and heights for intensity series

            // Placeholders; both are overwritten from the item grid once the grid is known.
            int iNewBoxWidth = 1;
            int iNewBoxHeight = 1;

            // Measuring a fixed sample with descending and tall glyphs gives a line height that
            // does not depend on the actual titles. It serves as the minimum row height.
            int SERIES_TEXT_MIN_HEIGHT = m_rd.MeasureString("gj@", fontSeriesText).Height;
            int CATEGORY_MIN_HEIGHT = m_rd.MeasureString("gj@", fontCategory).Height;

            int iItemHeight = SERIES_TEXT_MIN_HEIGHT;
            // The category font matters only when headers can appear. For example, series text 14
            // and category text 17 give a row height of 17.
            if (lb.m_enumCategorization != LegendBoxCategorization.None)
            {
                iItemHeight = Math.Max(SERIES_TEXT_MIN_HEIGHT, CATEGORY_MIN_HEIGHT);
            }

            // Creates an empty layer list when none exists so the AddRange and the foreach loops
            // below can read it.
            if (m_viewXY.m_lPersistentSeriesRenderingLayers == null)
                m_viewXY.m_lPersistentSeriesRenderingLayers = new List<PersistentSeriesRenderingLayerBase>();
            // A copy of the intensity series, placed first in the paletted list. The same combined
            // list is later handed to _fnFLB_GetCategoriesAmount.
            List<IntensitySeriesBase> listIntensity = new List<IntensitySeriesBase>(m_viewXY.GetAllIntensitySeries());

            // NOTE(s): Make sure to add persistent layers after intensity series so that they are displayed at correct order in legend
            List<object> listPalettedSeries = new List<object>(listIntensity.Count + m_viewXY.m_lPersistentSeriesRenderingLayers.Count);

            listPalettedSeries.AddRange(listIntensity);
            listPalettedSeries.AddRange(m_viewXY.m_lPersistentSeriesRenderingLayers.ToArray());
            // Counts every persistent intensity layer met in the loop. It is incremented before
            // the text-visibility check, so layers with hidden text are counted too.
            int iCountPersistentSeriesTextAdded = 0;

            // Measurement of scales and the three-state box is skipped entirely when there are no
            // paletted items, leaving all intensity sizes at zero.
            if (listPalettedSeries.Count > 0)
            {
                // Per-item and accumulated running sizes, all threaded by ref through every
                // measuring call so each call sees the totals of the items measured before it.
                int iWidth_this = 0;
                int iHeight_this = 0;
                int iWidth_all = 0;
                int iHeight_all = 0;
                int height_forms2 = 0;
                int iItemMaxHeight_allSeries = 0;
                int heightThreeStates = 0;

                // The scale border counts once on each side, so a border of 3 adds 6 pixels.
                int iScaleWidth = lb.m_legendBoxIntensityScale.m_iScaleBorderWidth * 2;
                // Reassigned for every measured item, so the value handed to
                // _fnFLB_GetThreeStateBoxPos is the test result of the last item measured.
                bool bPaletteTest = false;

                foreach (object obj in listPalettedSeries)
                {
                    ValueRangePalette palette = null;
                    BorderedFilledTitle title = null;
                    string strUnitsText = "";

                    // Intensity series hidden from the legend, layers with hidden text, and any
                    // other layer type are skipped and add nothing to the sizes.
                    if (obj is IntensitySeriesBase)
                    {
                        IntensitySeriesBase series = obj as IntensitySeriesBase;
                        if (!series.m_bShowInLegendBox)
                            continue;

                        palette = series.m_palette;
                        title = series.m_title;
                        strUnitsText = series.m_strUnitsText;
                    }
                    else if (obj is PersistentSeriesRenderingIntensityLayer)
                    {
                        iCountPersistentSeriesTextAdded++;

                        PersistentSeriesRenderingIntensityLayer layer = obj as PersistentSeriesRenderingIntensityLayer;
                        if (!layer.m_bShowTextInLegendBox)
                            continue;

                        palette = layer.m_palette;
                        title = layer.m_titleItem.m_title;
                        strUnitsText = layer.m_strUnitsText;
                    }
                    else
                    {
                        continue;
                    }

                    // Updates all the running maxima by ref for this item. Text widths come from
                    // m_rd.MeasureString wrapped in a MeasureTextHandler.
                    _fnFLB_MeasureIntensitySeriesSize(lb, lb.m_legendBoxIntensityScale, lb.m_layout, 4, fontSeriesText, fontUnitsText, fontValueText, iScaleWidth, obj, palette, title, strUnitsText, new MeasureTextHandler(m_rd.MeasureString),
                        ref iWidth_this, ref iMaxWidth,
                        ref iHeight_this, ref iMaxHeight,
                        ref iWidth_all, ref iMaxItemWidth_allSeries,
                        ref iHeight_all, ref height_forms2,
                        ref iItemMaxHeight_allSeries, ref heightThreeStates,
                        ref iIntensityItemWidth, ref iMaxIntensityHeight, ref iMaxIntensityWidth);

                    bPaletteTest = _fnFLB_TestPalette(palette);
                }

                // Runs once, after every item has been measured, because the three-state box
                // placement depends on the final maxima.
                _fnFLB_GetThreeStateBoxPos(lb, lb.m_legendBoxIntensityScale, iWidth_this, iMaxWidth, iHeight_this, iMaxHeight, iWidth_all, iMaxItemWidth_allSeries, iHeight_all, height_forms2, iItemMaxHeight_allSeries, heightThreeStates, iIntensityItemWidth, iMaxIntensityHeight, bPaletteTest,
                    fontUnitsText, iScaleWidth, new MeasureTextHandler(m_rd.MeasureString),
                    ref ptThreeStatesBoxPos, ref ptRearThreeBoxSize, ref ptCenterThreeBoxSize);
            }

            #endregion

            #region Calculate minimum item height and box needed for text

            bool has2D = false;
            bool has3D = false;
            bool hasLine = false;
            bool hasPoint = false;
            bool hasDot = false;
            bool hasScatter = false;
            bool hasEnvelope = false;
            bool hasRibbon = false;
            bool hasStepRibbon = false;
            bool hasCandle = false;
            bool hasIntensity = false;
            bool hasBand = false;

            // The row must also fit the padding twice plus 5. With a border of 1 the padding is 6,
            // which gives a minimum of 17.
            iItemHeight = Math.Max(iItemHeight, 5 + WIDTH_SPACE_MID * 2);
            // added to allow highlight border 'rectangle-over-max-height' of the item height.
            iItemHeight = Math.Max(iItemHeight, iMaxIntensityHeight);

            // Defaults that _fnFLB_GetCategoriesAmount overwrites through ref.
            int horItemsAmount = 1;
            int verItemsAmount = 1;
            int iItemWidth = 1;

            // Besides the grid size and item width, this sets the has* flags. Those flags decide
            // which type headers the SeriesType categorization lists later.
            _fnFLB_GetCategoriesAmount(lb, 4,
                all2DSeries, new MeasureTextHandler(m_rd.MeasureString),
                strType2D, strType3D, strTypeLine, strTypePoint, strTypeDot, strTypeScatter, strTypeEnvelope, strTypeRibbon, strTypeStepRibbon, strTypeCandlestick, strTypeIntensity, strTypeBand,
                iIntensityItemWidth, fontSeriesText, fontCategory, iItemHeight, listPalettedSeries, iCountPersistentSeriesTextAdded,
                ref horItemsAmount, ref verItemsAmount, ref iItemWidth,
                ref has2D, ref has3D, ref hasLine, ref hasPoint, ref hasDot, ref hasScatter, ref hasEnvelope, ref hasRibbon, ref hasStepRibbon, ref hasCandle, ref hasIntensity, ref hasBand);

            // The desired legendbox pixel size
            iNewBoxHeight = verItemsAmount * iItemHeight + 2 * WIDTH_SPACE_MID;
            // For example, 3 columns of 120 pixels plus 2×6 padding give 372. Likewise, 4 rows of
            // 17 plus 12 give a height of 80.
            iNewBoxWidth = horItemsAmount * iItemWidth + 2 * WIDTH_SPACE_MID;

            #endregion

            // Comparing with the stored size means MOB() is called only on passes where the box
            // size actually changed. The size is then saved for the next comparison.
            if ((iNewBoxWidth != m_iPrevLegendBoxWidth || iNewBoxHeight != m_iPrevLegendBoxHeight))
            {
                // NOTE This MOB() call is important to make the axes size adapt to the correct size
                m_viewXY.MOB();
                m_iPrevLegendBoxWidth = iNewBoxWidth;
                m_iPrevLegendBoxHeight = iNewBoxHeight;
            }

            #region React to mouse events

            // Default upper-left corner from the configured position, offset, border, shadow and
            // the new box size.
            PointInt p0 = FLB_GetUpperLeftCoordinates(
                lb.m_position, lb.m_offset.m_iX, lb.m_offset.m_iY, lb.m_iBorderWidth,
                lb.m_shadow, iNewBoxWidth, iNewBoxHeight);

            // When m_bMouseOverRegion is set, the drag origin plus the drag delta replace the
            // computed corner.
            if (lb.m_bMouseOverRegion)
            {
                p0 = new PointInt(lb.m_iMoveOriginX + lb.m_iMoveDeltaX, lb.m_iMoveOriginY + lb.m_iMoveDeltaY);
                // The relative position is taken from m_borderRect, which still holds the
                // rectangle from the previous drawing because FLB_BeginRendering updates it only
                // later. For example, X 300 over an area of 600 gives 0.5.
                lb.m_fRelativeX = (float)lb.m_borderRect.X / (float)(SZ - m_viewXY.m_iMarginRight);
                lb.m_fRelativeY = (float)lb.m_borderRect.Y / (float)(RZ - m_viewXY.m_iMarginBottom);

                // Flags whether the box sits at or beyond the left margin, or at or beyond the
                // right edge less the right margin.
                lb.m_bFromLeft = lb.m_borderRect.X <= m_viewXY.m_iMarginLeft;
                lb.m_bFromRight = (SZ - m_viewXY.m_iMarginRight <= lb.m_borderRect.X);
                // True only when the box top lies between the top margin and RZ less the bottom
                // margin.
                lb.m_bFromTop = (m_viewXY.m_iMarginTop <= lb.m_borderRect.Y) && !(lb.m_borderRect.Y > RZ - m_viewXY.m_iMarginBottom);
            }
            iPositionX = p0.X;
            iPositionY = p0.Y;

            #endregion

            #region Search for axes => compute float position if needed

            // Without bound axes, the first X and first Y axis are used, so the view must hold at
            // least one of each here.
            Axes.AxisX axisXForScreenConversion = lb.m_bindingAxisX;
            Axes.AxisY axisYForScreenConversion = lb.m_bindingAxisY;
            if (axisXForScreenConversion == null)
                axisXForScreenConversion = m_viewXY.m_listXAxes[0];
            if (axisYForScreenConversion == null)
                axisYForScreenConversion = m_viewXY.m_listYAxes[0];

            double valueX, valueY;
            // Converts the box's upper-left pixel into axis values and stores it as the box's
            // position in data coordinates.
            axisXForScreenConversion.CoordToValue(iPositionX, out valueX, false);
            axisYForScreenConversion.CoordToValue(iPositionY, out valueY);
            lb.m_ptFloatPositionAtValue = new PointDouble2D(valueX, valueY);

            #endregion

            #region Preserve and restore colors

            // The hover highlight below writes into lb.m_fill in place. These copies are written
            // back right after the frame is drawn so the highlighted colors never persist into the
            // next pass.
            Color backUpFill = lb.m_fill.m_color;
            Color backUpFillGradient = lb.m_fill.m_colorGradient;

            #endregion

            #region Rendering

            #region Apply Hover Highlight to LegendBox

            if (lb.m_bHover)
            {
                // Blink increments QZ and replaces the fill color with ChartTools.CalcGradient of
                // the current fill color, BZ and 50.
                if (lb.m_mouseHighlight == MouseOverHighlight.Blink)
                {
                    QZ++;
                    lb.m_fill.m_color = ChartTools.CalcGradient(lb.m_fill.m_color, BZ, 50d);
                }
                else if (lb.m_mouseHighlight == MouseOverHighlight.Simple)
                {
                    // Simple highlighting passes both fill colors through ChartTools.G.
                    lb.m_fill.m_color = ChartTools.G(lb.m_fill.m_color);
                    lb.m_fill.m_colorGradient = ChartTools.G(lb.m_fill.m_colorGradient);
                }
            }

            #endregion

            // Draws the frame with the highlighted fill. m_borderRect is passed by ref so the
            // box's rectangle for this pass can be stored back into the legend box.
            FLB_BeginRendering(
                iPositionX, iPositionY,
                iNewBoxWidth, iNewBoxHeight, WIDTH_SPACE_MID, ref lb.m_borderRect,
                lb.m_shadow,
                lb.m_iBorderWidth,
                lb.m_colorBorder,
                lb.m_fill);

            // Records the same position and size that were used for the frame.
            lb.UpdateScreenArea(iPositionX, iPositionY, iNewBoxWidth, iNewBoxHeight);

            // Written back after the frame so only the frame drawing uses the highlight colors.
            lb.m_fill.m_color = backUpFill;
            lb.m_fill.m_colorGradient = backUpFillGradient;

            #endregion


            #region Legend content text

            // Fill the string list with categorized series (or each series if not categorized)
            int seriesItemIndex = 0;
            // Text entries in display order. An entry starting with '_' is a category header and
            // every other entry is a series. The object list below holds one object per series
            // entry only, so the two lists are walked with separate indices.
            List<LegendListingItem> strListingIsCategoryList = new List<LegendListingItem>();

            // Keep a list of objects which are listed in NOT-categorized LegendBox (to allow resolving right mouse button context menus)
            List<object> objectsListedInUncategorizedLegend = new List<object>();
            // listingIndex advances on every cell, while seriesItemIndex advances only on series
            // cells. This keeps each object aligned with its text.
            int listingIndex = 0;
            {
                bool bFoundBulletAnnotation;

                // With nothing to list, drawing is skipped, but the graph rectangle is still
                // restored below.
                if (all2DSeries.Count > 0 || listPalettedSeries.Count > 0)
                {
                    string strSeriesText = "";

                    // Lists a header for each series type whose has* flag was set by the counting
                    // helper.
                    if (lb.m_enumCategorization == LegendBoxCategorization.SeriesType)
                    {
                        _fnFLB_AddSeriesTypeCategorizationToListing(strType2D, strType3D, strTypeLine, strTypePoint, strTypeDot, strTypeScatter, strTypeEnvelope, strTypeRibbon, strTypeStepRibbon, strTypeCandlestick, strTypeIntensity, strTypeBand,
                            has2D, has3D, hasLine, hasPoint, hasDot, hasScatter, hasEnvelope, hasRibbon, hasStepRibbon, hasCandle, hasIntensity, hasBand,
                            strListingIsCategoryList, objectsListedInUncategorizedLegend);
                    }
                    else if (lb.m_enumCategorization == LegendBoxCategorization.YAxes)
                    {
                        // YAxis categorization, list all YAxes.
                        foreach (Axes.AxisY axis in m_viewXY.m_listYAxes)
                        {
                            // The leading underscore marks this entry as a header and is stripped
                            // again when drawn. The empty bounds are filled in during drawing.
                            strListingIsCategoryList.Add(new LegendListingItem("_" + Strings.Axis + ":" + axis.m_title.m_strTitleText, Rectangle.Empty));
                            // Lists the series belonging to this axis directly under its header.
                            IList<SeriesBaseXY> lSeries = m_viewXY.GetSeriesOfAxisY(axis);
                            foreach (SeriesBaseXY series in lSeries)
                            {
                                // Only series for which _fnWith_TitleText returns true are listed,
                                // and each is added to both lists together so the indices stay
                                // aligned.
                                if (series._fnWith_TitleText(out strSeriesText))
                                {
                                    strListingIsCategoryList.Add(new LegendListingItem(strSeriesText, Rectangle.Empty));
                                    objectsListedInUncategorizedLegend.Add(series);
                                }
                            }
                        }

                        // Persistent layers
                        foreach (PersistentSeriesRenderingLayerBase layerBase in m_viewXY.m_lPersistentSeriesRenderingLayers)
                        {
                            // Layers carry no header of their own and are appended after the last
                            // axis group.
                            if (layerBase is PersistentSeriesRenderingIntensityLayer)
                            {
                                PersistentSeriesRenderingIntensityLayer layer = layerBase as PersistentSeriesRenderingIntensityLayer;
                                // As with measurement, layers with hidden text are left out.
                                if (layer.m_bShowTextInLegendBox)
                                {
                                    strListingIsCategoryList.Add(new LegendListingItem(layer.m_titleItem.m_strTitleText, Rectangle.Empty));
                                    objectsListedInUncategorizedLegend.Add(layerBase);
                                }
                            }
                        }
                    }
                    else
                    {
                        //each series to the legend box.
                        foreach (SeriesBaseXY series in all2DSeries)
                        {
                            // Without categorization, each titled series gets one entry and no
                            // headers appear.
                            if (series._fnWith_TitleText(out strSeriesText))
                            {
                                strListingIsCategoryList.Add(new LegendListingItem(strSeriesText, Rectangle.Empty));
                                objectsListedInUncategorizedLegend.Add(series);
                            }
                        }

                        // Persistent layers
                        foreach (PersistentSeriesRenderingLayerBase layerBase in m_viewXY.m_lPersistentSeriesRenderingLayers)
                        {
                            // Layers follow all series, matching the order used for measurement.
                            if (layerBase is PersistentSeriesRenderingIntensityLayer)
                            {
                                PersistentSeriesRenderingIntensityLayer layer = layerBase as PersistentSeriesRenderingIntensityLayer;
                                if (layer.m_bShowTextInLegendBox)
                                {
                                    strListingIsCategoryList.Add(new LegendListingItem(layer.m_titleItem.m_strTitleText, Rectangle.Empty));
                                    objectsListedInUncategorizedLegend.Add(layerBase);
                                }
                            }
                        }
                    }

                    // Horizontal layouts fill the grid row by row: the row index is outer and the
                    // column index inner. The other layouts fill column by column.
                    if (lb.m_layout == LegendBoxLayout.HorizontalWrapping || lb.m_layout == LegendBoxLayout.HorizontalRowSpan)
                    {
                        // Text is collected for every cell and drawn in one DrawTextItems call
                        // after the grid walk.
                        List<LegendTextItem> listRectangles = new List<LegendTextItem>(); // used in m_rd.DrawTextItems() call

                        for (int i = 0; i < verItemsAmount; i++)
                        {
                            for (int j = 0; j < horItemsAmount; j++)
                            {
                                // Stops filling as soon as either list runs out. The break leaves
                                // only the inner loop, and each later pass of the outer loop
                                // breaks at once.
                                if (listingIndex >= strListingIsCategoryList.Count || seriesItemIndex >= objectsListedInUncategorizedLegend.Count)
                                    break;

                                // CATEGORY
                                if (strListingIsCategoryList[listingIndex].Text != null && strListingIsCategoryList[listingIndex].Text.Length > 0 && strListingIsCategoryList[listingIndex].Text[0] == '_')
                                {
                                    // Headers do not consume an object slot, so seriesItemIndex
                                    // stays put.
                                    bFoundBulletAnnotation = false;
                                    // Drops the marker character; for example, "_Pressure" becomes
                                    // "Pressure".
                                    string category = strListingIsCategoryList[listingIndex].Text.Substring(1, strListingIsCategoryList[listingIndex].Text.Length - 1);

                                    // The header starts at the padding plus column times item
                                    // width from the box's left, and likewise for rows. Bounds
                                    // goes by ref so the drawn rectangle can be recorded in the
                                    // listing entry.
                                    listRectangles.Add(new LegendTextItem(lb, null, category, new PointFloat(WIDTH_SPACE_MID + j * iItemWidth + iPositionX, WIDTH_SPACE_MID + i * iItemHeight + iPositionY), fontCategory, lb.m_colorCategory,
                                        Alignment.Far, Alignment.Far, 0d, ref strListingIsCategoryList[listingIndex].Bounds));
                                }
                                else
                                {
                                    // SERIES
                                    bFoundBulletAnnotation = true;
                                    object obj = objectsListedInUncategorizedLegend[seriesItemIndex];
                                    Color colorSeriesText = lb.m_colorSeriesTitle;
                                    // With series colors enabled, series use their legend color
                                    // and intensity layers use their title item color. Otherwise
                                    // every entry uses the box's series title color.
                                    if (lb.m_bUseSeriesTitlesColors)
                                    {
                                        if (obj is SeriesBaseXY)
                                            colorSeriesText = (obj as SeriesBaseXY).GetColorForLegendBox();
                                        else if (obj is PersistentSeriesRenderingIntensityLayer)
                                            colorSeriesText = (obj as PersistentSeriesRenderingIntensityLayer).m_titleItem.m_color;
                                    }

                                    // Text sits 4 pixels below the row top. The checkbox is
                                    // centred vertically: a row of 24 with text of 14 puts it 12 -
                                    // 7 = 5 pixels down.
                                    int iTextY = iPositionY + WIDTH_SPACE_MID + i * iItemHeight + 4;
                                    int iChBoxY = iPositionY + WIDTH_SPACE_MID + i * iItemHeight + (iItemHeight / 2) - (SERIES_TEXT_MIN_HEIGHT / 2);

                                    // temp is the running X cursor for the cell. A checkbox moves
                                    // it right by YV plus 4, and an icon by a further 24.
                                    int temp = iPositionX + WIDTH_SPACE_MID + j * iItemWidth;
                                    int iXOffsetBullet = temp;
                                    int iXOffsetIcon = temp;
                                    if (lb.m_bShowCheckboxes)
                                        temp = iXOffsetBullet + YV + 4;

                                    // Intensity grid and mesh series draw a palette scale instead
                                    // of an icon. The Y passed as iChBoxY - iItemHeight/2 +
                                    // SERIES_TEXT_MIN_HEIGHT/2 cancels back exactly to the row top
                                    // plus padding.
                                    if (obj is IntensityGridSeries || obj is IntensityMeshSeries)
                                    {
                                        IntensitySeriesBase intensitySeries = obj as IntensitySeriesBase;

                                        FLB_DrawLegendboxSeriesIntensity(
                                            iPositionX + j * iItemWidth,
                                            iPositionY + i * iItemHeight,
                                            iXOffsetBullet, iTextY,
                                            intensitySeries, fontSeriesText,
                                            temp, iChBoxY - iItemHeight / 2 + SERIES_TEXT_MIN_HEIGHT / 2,

                                            intensitySeries.m_bVisible,
                                            intensitySeries.m_bShowInLegendBox,
                                            intensitySeries.m_contourLineStyle.m_fWidth,
                                            intensitySeries.m_toneColor,
                                            IntensityMeshSeries.GetSurfaceMeshFillStyle(intensitySeries),
                                            intensitySeries.m_title, intensitySeries.m_palette, intensitySeries.m_strLegendBoxValuesFormat, intensitySeries.m_strUnitsText,
                                            4, iMaxIntensityWidth, ref ptThreeStatesBoxPos, ref ptRearThreeBoxSize, ref ptCenterThreeBoxSize,
                                            strListingIsCategoryList, listRectangles, lb);
                                    }
                                    else if (obj is PersistentSeriesRenderingIntensityLayer)
                                    {
                                        var layer = obj as PersistentSeriesRenderingIntensityLayer;

                                        // Layers are drawn as always visible, with zero contour
                                        // width, white tone color and Paletted fill, since they
                                        // carry none of those settings themselves.
                                        FLB_DrawLegendboxSeriesIntensity(
                                            iPositionX + j * iItemWidth,
                                            iPositionY + i * iItemHeight,
                                            iXOffsetBullet, iTextY,
                                            layer, fontSeriesText,
                                            temp, iChBoxY - iItemHeight / 2 + SERIES_TEXT_MIN_HEIGHT / 2,

                                            true,
                                            layer.m_bShowTextInLegendBox,
                                            0d,
                                            Color.White,
                                            SurfaceFillStyle.Paletted,
                                            layer.m_titleItem.m_title, layer.m_palette, layer.m_strLegendBoxValuesFormat, layer.m_strUnitsText,
                                            4, iMaxIntensityWidth, ref ptThreeStatesBoxPos, ref ptRearThreeBoxSize, ref ptCenterThreeBoxSize,
                                            strListingIsCategoryList, listRectangles, lb);

                                    }
                                    else
                                    {
                                        // The icon is 20 pixels wide followed by a 4-pixel gap,
                                        // and the text starts after it.
                                        if (lb.m_bShowIcons)
                                        {
                                            iXOffsetIcon = temp;
                                            temp = iXOffsetIcon + 20 + 4;
                                        }
                                        // The bullet Y works out to the row top plus padding plus
                                        // half the row, less 7, because iTextY already includes 4.
                                        // The text X is shifted 2 pixels left of the cursor.
                                        FLB_DrawSeriesIcon(lb,
                                            obj as SeriesBaseXY,
                                            strListingIsCategoryList[listingIndex].Text, colorSeriesText, fontSeriesText,
                                            iXOffsetBullet, iTextY + iItemHeight / 2 - 7 - 4, YV, iXOffsetIcon, iPositionY + WIDTH_SPACE_MID + i * iItemHeight + iItemHeight / 2,
                                            20, 20, // Icon width, height
                                            temp - 2, iChBoxY, lb.m_bShowCheckboxes,
                                            ref listRectangles);
                                    }
                                }

                                // NOTE Important to get right yx-coordinates for context menus in non-categorized etc.
                                if (bFoundBulletAnnotation)
                                    seriesItemIndex++;
                                // Every cell consumes one listing entry, whether it is a header or
                                // a series.
                                listingIndex++;
                            }
                        }
                        // NOTE(s): Draw text for items in this LegendBox.
                        m_rd.DrawTextItems(listRectangles);
                    }
                    else
                    {
                        // Column-major walk: the column index is outer and the row index inner, so
                        // entries run down each column before moving to the next.
                        List<LegendTextItem> listRectangles = new List<LegendTextItem>(); // NOTE(s): used when calling m_rd.DrawTextItems();
                        for (int j = 0; j < horItemsAmount; j++)
                        {

                            for (int i = 0; i < verItemsAmount; i++)
                            {

                                // The same stop rule as the row-major walk: filling ends when
                                // either list is exhausted.
                                if (listingIndex >= strListingIsCategoryList.Count || seriesItemIndex >= objectsListedInUncategorizedLegend.Count)
                                    break;

                                // CATEGORY
                                if (strListingIsCategoryList[listingIndex].Text != null && strListingIsCategoryList[listingIndex].Text.Length > 0 && strListingIsCategoryList[listingIndex].Text[0] == '_')
                                {
                                    bFoundBulletAnnotation = false;

                                    // Strips the marker character exactly as in the row-major
                                    // walk.
                                    string category = strListingIsCategoryList[listingIndex].Text.Substring(1, strListingIsCategoryList[listingIndex].Text.Length - 1);

                                    listRectangles.Add(
                                        new LegendTextItem(
                                        lb,
                                        null,
                                        category,
                                        new PointFloat(WIDTH_SPACE_MID + j * iItemWidth + iPositionX, WIDTH_SPACE_MID + i * iItemHeight + iPositionY),
                                        fontCategory,
                                        lb.m_colorCategory, Alignment.Far, Alignment.Far, 0d,
                                        ref strListingIsCategoryList[listingIndex].Bounds));

                                }
                                else
                                {
                                    // SERIES
                                    object obj = objectsListedInUncategorizedLegend[seriesItemIndex];
                                    // Series cells consume the next object, so seriesItemIndex is
                                    // advanced after the cell.
                                    bFoundBulletAnnotation = true;

                                    Color colorSeriesText = lb.m_colorSeriesTitle;
                                    // Only plain series take their own color here; layers keep the
                                    // box's series title color in this layout.
                                    if (lb.m_bUseSeriesTitlesColors && obj is SeriesBaseXY)
                                    {
                                        colorSeriesText = (obj as SeriesBaseXY).GetColorForLegendBox();
                                    }

                                    // NOTE(s): Textual series name offset Y
                                    int temp = iPositionY + WIDTH_SPACE_MID + i * iItemHeight;

                                    // NOTE(s): MultiPurpose posX
                                    int multi = WIDTH_SPACE_MID + j * iItemWidth + iPositionX;

                                    // NOTE(s): Legend box checkbox rectangle Y
                                    int iChBoxY = WIDTH_SPACE_MID + i * iItemHeight + iPositionY + (iItemHeight / 2) - (SERIES_TEXT_MIN_HEIGHT / 2);

                                    // The cursor shifts for a checkbox exactly as in the row-major
                                    // walk.
                                    int iXOffsetBullet = multi;
                                    int iXOffsetIcon = multi;
                                    if (lb.m_bShowCheckboxes)
                                        multi = iXOffsetBullet + YV + 4;

                                    if (obj is IntensityGridSeries || obj is IntensityMeshSeries)
                                    {
                                        IntensitySeriesBase intensitySeries = obj as IntensitySeriesBase;

                                        // The vertical variant receives the widest measured item
                                        // and the row top (temp) rather than a text baseline.
                                        FLB_DrawLegendboxSeriesIntensityVertical(
                                            iPositionX + j * iItemWidth,
                                            iPositionY + i * iItemHeight,
                                            intensitySeries, fontSeriesText,
                                            iMaxWidth, false,
                                            iXOffsetBullet, temp,

                                            intensitySeries.m_bVisible,
                                            intensitySeries.m_bShowInLegendBox,
                                            intensitySeries.m_contourLineStyle.m_fWidth,
                                            intensitySeries.m_toneColor,
                                            IntensityMeshSeries.GetSurfaceMeshFillStyle(intensitySeries),
                                            intensitySeries.m_title, intensitySeries.m_palette, intensitySeries.m_strUnitsText,
                                            4, iMaxIntensityWidth, ref ptThreeStatesBoxPos, ref ptRearThreeBoxSize, ref ptCenterThreeBoxSize,
                                            strListingIsCategoryList, listRectangles, lb);
                                    }
                                    else if (obj is PersistentSeriesRenderingIntensityLayer)
                                    {
                                        var layer = obj as PersistentSeriesRenderingIntensityLayer;

                                        // Layers get the same fixed visibility, zero contour
                                        // width, white tone color and Paletted fill as in the
                                        // row-major walk.
                                        FLB_DrawLegendboxSeriesIntensityVertical(
                                            iPositionX + j * iItemWidth,
                                            iPositionY + i * iItemHeight,
                                            layer, fontSeriesText,
                                            iMaxWidth, false,
                                            iXOffsetBullet, temp,

                                            true,
                                            layer.m_bShowTextInLegendBox,
                                            0d, // no contour lines for persistent layers.
                                            Color.White,
                                            SurfaceFillStyle.Paletted,
                                            layer.m_titleItem.m_title, layer.m_palette, layer.m_strUnitsText,
                                            4, iMaxIntensityWidth, ref ptThreeStatesBoxPos, ref ptRearThreeBoxSize, ref ptCenterThreeBoxSize,
                                            strListingIsCategoryList, listRectangles, lb);
                                    }
                                    else
                                    {
                                        // Reserves the 20-pixel icon and 4-pixel gap before the
                                        // text.
                                        if (lb.m_bShowIcons)
                                        {
                                            iXOffsetIcon = multi;
                                            multi = iXOffsetIcon + 20 + 4;
                                        }

                                        // The bullet Y is the row top plus padding plus half the
                                        // row, less 7, which matches the row-major walk. Unlike
                                        // there, the text X is not shifted left.
                                        FLB_DrawSeriesIcon(lb,
                                            objectsListedInUncategorizedLegend[seriesItemIndex] as SeriesBaseXY,
                                            strListingIsCategoryList[listingIndex].Text, colorSeriesText, fontSeriesText,
                                            iXOffsetBullet, temp + iItemHeight / 2 - 7, YV, iXOffsetIcon, iPositionY + WIDTH_SPACE_MID + i * iItemHeight + iItemHeight / 2,
                                            20, 20, // Icon width, height
                                            multi, iChBoxY, lb.m_bShowCheckboxes,
                                            ref listRectangles);
                                    }
                                }

                                // NOTE Important to get right yx-coordinates for context menus in non-categorized etc.
                                if (bFoundBulletAnnotation)
                                    seriesItemIndex++;
                                // Keeps the listing aligned with the grid cell order.
                                listingIndex++;
                            }
                        }

                        // NOTE(s): Draw text for items in this LegendBox.
                        m_rd.DrawTextItems(listRectangles);
                    }
                }

                // Puts back the graph rectangle copied at the start, after all legend drawing.
                m_viewXY.m_rectGraph = rectOld;
            }

            // Runs as the final step, even when nothing was listed.
            m_rd.SetClipRectangle(new RectangleF());

            #endregion
        }
    }
}
