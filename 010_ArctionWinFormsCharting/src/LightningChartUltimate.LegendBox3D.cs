/*
 * Draws the 3D view's legend box and provides helpers for item measurement, palette-step fills,
 * minor tick values, pick rays and wall ordering. DrawLegendBox3D builds two lists in step: legend
 * entries (optional category headers plus series titles) and the series those entries stand for.
 * It then walks a grid of cells, row by row for horizontal layouts and column by column otherwise.
 * Icons and checkboxes are drawn per cell, while all text is queued and drawn in one batch clipped
 * to the legend area. MeasureLegendBox3DItem and MeasurePaletteLabels take their size results by
 * ref and mostly only raise them, so one set of variables can collect maxima across several
 * series. Drawing needs the renderer m_rd and ends with anti-aliasing on, no clip rectangle and,
 * under flat shading, flat shade mode.
 */
namespace Arction.WinForms.Charting
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using Arction.RenderingDefinitions;
	using Arction.RenderingEngine;
	using Arction.WinForms.Charting.Axes;
	using Arction.WinForms.Charting.Series3D;
	using Arction.WinForms.Charting.Titles;
	using Arction.WinForms.Charting.Views;
	using Arction.WinForms.Charting.Views.View3D;

	public sealed partial class LightningChartUltimate
    {
        /// <summary>
        /// Draws the 3D legend from the precomputed values in layout. Several layout members are
        /// passed by ref to the per-item helpers, so they can change while items are being drawn.
        /// </summary>
        private void DrawLegendBox3D(A.ZD layout)
        {
            // With no renderer, or a missing or hidden legend box, the method returns before
            // touching any render state.
            if (m_rd == null || m_view3D.m_legendBox3D == null || !m_view3D.m_legendBox3D.m_bVisible)
                return;
            // Anti-aliasing stays off for the whole legend and is turned back on only at the end,
            // so any return added below this point would leave it off.
            m_rd.EnableAntiAlias(false);
            // Under flat shading, the shade mode is switched to Gouraud while the legend draws and
            // set back to Flat at the end of the method.
            if (m_view3D.m_bUseFlatShading)
                this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ShadeMode, Arction.RenderingDefinitions.ShadeMode.Gouraud);
            // all3Dsurfaces only feeds hasSurfaces, while all3Dseries decides whether any item is
            // laid out at all.
            List<SurfaceSeries3DBase> all3Dsurfaces = m_view3D.GetAll3DSurfaceSeries();
            List<SeriesBase3D> all3Dseries = m_view3D.GetAll3DSeries();
            LegendBox3D legendBox = m_view3D.m_legendBox3D;
            if (legendBox != null)
                legendBox.YEC(m_view3D);
            bool hasSurfaces = 0 < all3Dsurfaces.Count;
            if (all3Dseries.Count > 0)
            {
                this.MNC(legendBox, layout.A, layout.C, layout.F, layout.H, layout.I, false);
                // seriesIndex walks seriesList and itemIndex walks items. They differ because a
                // header entry takes a grid cell without consuming a series.
                int seriesIndex = 0;
                // Each non-header entry is added to items at the same moment its series is added
                // to seriesList, so the n-th non-header entry matches seriesList[n].
                List<A.JD> items = new List<A.JD>();
                List<SeriesBase3D> seriesList = new List<SeriesBase3D>();
                // Series-type categorization groups entries in a fixed order: point-line, bar,
                // waterfall, surface grid, surface mesh. A group gets a header entry (flag true,
                // with a caption from the legend box) only when the matching layout flag is set.
                if (legendBox.m_enumCategorization == LegendBox3DCategorization.SeriesType)
                {
                    if (layout.GC)
                        items.Add(new A.JD(legendBox.SX, Rectangle.Empty, true));
                    if (m_view3D.m_listPointLineSeries3D != null)
                    {
                        IList<PointLineSeries3D> listPointLineSeries3D = m_view3D.m_listPointLineSeries3D;
                        foreach (PointLineSeries3D pointLineSeries3D in listPointLineSeries3D ?? global::A.FB<PointLineSeries3D>.A)
                        {
                            // Only series with m_bShowInLegendBox set get an entry, so a series
                            // left out of the legend leaves no empty cell.
                            if (pointLineSeries3D.m_bShowInLegendBox)
                            {
                                items.Add(new A.JD(pointLineSeries3D.m_title.m_strTitleText, Rectangle.Empty, false));
                                seriesList.Add(pointLineSeries3D);
                            }
                        }
                    }
                    if (layout.VB)
                        items.Add(new A.JD(legendBox.QX, Rectangle.Empty, true));
                    if (m_view3D.m_listBarSeries3D != null)
                    {
                        IList<BarSeries3D> listBarSeries3D = m_view3D.m_listBarSeries3D;
                        foreach (BarSeries3D barSeries3D in listBarSeries3D ?? global::A.FB<BarSeries3D>.A)
                        {
                            if (barSeries3D.m_bShowInLegendBox)
                            {
                                items.Add(new A.JD(barSeries3D.m_title.m_strTitleText, Rectangle.Empty, false));
                                seriesList.Add(barSeries3D);
                            }
                        }
                    }
                    if (layout.HC)
                        items.Add(new A.JD(legendBox.PX, Rectangle.Empty, true));
                    foreach (WaterfallSeries3D waterfallSeries3D in m_view3D.m_listWaterfallSeries3D)
                    {
                        if (waterfallSeries3D.m_bShowInLegendBox)
                        {
                            items.Add(new A.JD(waterfallSeries3D.m_title.m_strTitleText, Rectangle.Empty, false));
                            seriesList.Add(waterfallSeries3D);
                        }
                    }
                    if (layout.IC)
                        items.Add(new A.JD(legendBox.TX, Rectangle.Empty, true));
                    foreach (SurfaceGridSeries3D surfaceGridSeries3D in m_view3D.m_listSurfaceGridSeries3D)
                    {
                        if (surfaceGridSeries3D.m_bShowInLegendBox)
                        {
                            items.Add(new A.JD(surfaceGridSeries3D.m_title.m_strTitleText, Rectangle.Empty, false));
                            seriesList.Add(surfaceGridSeries3D);
                        }
                    }
                    if (layout.JC)
                        items.Add(new A.JD(legendBox.UX, Rectangle.Empty, true));
                    foreach (SurfaceMeshSeries3D surfaceMeshSeries3D in m_view3D.m_listSurfaceMeshSeries3D)
                    {
                        if (surfaceMeshSeries3D.m_bShowInLegendBox)
                        {
                            items.Add(new A.JD(surfaceMeshSeries3D.m_title.m_strTitleText, Rectangle.Empty, false));
                            seriesList.Add(surfaceMeshSeries3D);
                        }
                    }
                }
                else
                {
                    // Without categorization, entries follow the order of all3Dseries and no
                    // header entries are added.
                    foreach (SeriesBase3D seriesBase3D in all3Dseries)
                    {
                        // Each series type keeps its own m_title field, so the title is fetched by
                        // testing the concrete type. A series of none of the three types leaves it
                        // null.
                        SeriesTitle3DBase seriesTitle3DBase = null;
                        if (seriesBase3D is SurfaceSeries3DBase)
                            seriesTitle3DBase = (seriesBase3D as SurfaceSeries3DBase).m_title;
                        else if (seriesBase3D is BarSeries3D)
                            seriesTitle3DBase = (seriesBase3D as BarSeries3D).m_title;
                        else if (seriesBase3D is PointLineSeries3D)
                            seriesTitle3DBase = (seriesBase3D as PointLineSeries3D).m_title;
                        if (seriesBase3D.m_bShowInLegendBox)
                        {
                            items.Add(new A.JD(seriesTitle3DBase.m_strTitleText, Rectangle.Empty, false));
                            seriesList.Add(seriesBase3D);
                        }
                    }
                }
                // Text for every item is collected here and drawn in one batch after the grid
                // loop.
                List<BatchTextDrawItem> textDrawItemList = new List<BatchTextDrawItem>();
                int itemIndex = 0;
                // Horizontal layouts fill the grid row by row. The else branch runs the same steps
                // with the row and column loops swapped.
                if (legendBox.m_layout == LegendBoxLayout.Horizontal || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
                {
                    // The scroll bar values are read once and passed as offsets to every cell's
                    // placement call. A missing scroll bar gives an offset of 0.
                    int offsetX = legendBox.m_horizontalScrollBar != null ? (int)legendBox.m_horizontalScrollBar.Value : 0;
                    int offsetY = legendBox.m_verticalScrollBar != null ? (int)legendBox.m_verticalScrollBar.Value : 0;
                    // Here row runs over layout.J and column over layout.L.
                    for (int row = 0; row < layout.J; ++row)
                    {
                        for (int column = 0; column < layout.L; ++column)
                        {
                            // The break ends only the current row, and every later row breaks at
                            // once on the same test. Example: 3 entries in a 2x2 grid fill (0,0),
                            // (0,1) and (1,0), and cell (1,1) stays empty. A header left after the
                            // last series is also skipped, because seriesIndex already equals
                            // seriesList.Count.
                            if (itemIndex >= items.Count || seriesIndex >= seriesList.Count)
                                break;
                            bool advanceSeries;
                            // Header entries go to BNC with the category colour, and BNC sets
                            // advanceSeries through its out parameter. Non-header entries always
                            // advance the series counter.
                            if (items[itemIndex].F)
                            {
                                this.BNC(legendBox, layout.A, layout.C, column, row, layout.M, layout.K, offsetX, offsetY, layout.I, layout.GB, legendBox.m_colorCategory, items, itemIndex, out advanceSeries, textDrawItemList);
                            }
                            else
                            {
                                advanceSeries = true;
                                object series = seriesList[seriesIndex];
                                Color colorLegendText = legendBox.m_colorSeriesTitle;
                                // When series title colours are enabled, the text colour is taken
                                // from the series through WGC instead of the shared legend colour.
                                if (legendBox.m_bUseSeriesTitlesColors && series is SeriesBase3D)
                                    colorLegendText = (series as SeriesBase3D).WGC();
                                int width;
                                int height;
                                int sizeIcon;
                                int sizeShapeCheckbox;
                                int offsetForNextItemX;
                                int offsetForNextItemY;
                                int offsetForNextRowX;
                                int offsetForNextRowY;
                                // OMC fills the out values from the cell's row and column and the
                                // scroll offsets. They feed DrawLegendBox3DSeriesItem by position:
                                // sizeIcon and sizeShapeCheckbox become the checkbox corner,
                                // offsetForNextItemX/Y the icon corner, and width and height the
                                // title position.
                                OMC(legendBox, layout.A, layout.C, layout.I, offsetX, offsetY, row, column, layout.K, layout.M, layout.O, layout.KC, hasSurfaces, out width, out height, out sizeIcon, out sizeShapeCheckbox, out offsetForNextItemX, out offsetForNextItemY, out offsetForNextRowX, out offsetForNextRowY, ref layout.KB);
                                // Point-line and bar series get an icon, title and checkbox. Every
                                // other series goes to the surface path, which runs only when its
                                // AZ is non-null.
                                if (seriesList[seriesIndex] is PointLineSeries3D || seriesList[seriesIndex] is BarSeries3D)
                                {
                                    this.DrawLegendBox3DSeriesItem(legendBox, seriesList[seriesIndex], items[itemIndex].A, colorLegendText, layout.HB, sizeIcon, sizeShapeCheckbox, legendBox.RQ, offsetForNextItemX, offsetForNextItemY, layout.NB, layout.OB, width, height, legendBox.m_bShowCheckboxes, ref textDrawItemList);
                                }
                                else if (seriesList[seriesIndex].AZ != null)
                                {
                                    SurfaceSeries3DBase surfaceSeries3DBase = seriesList[seriesIndex] as SurfaceSeries3DBase;
                                    // RMC receives the surface's fill settings, palette and
                                    // contour width, plus the units title text from AZ (or null
                                    // when AZ has no units). The literal 4 is the same spacing
                                    // value MeasureLegendBox3DItem uses.
                                    this.RMC(offsetForNextRowX, offsetForNextRowY, sizeIcon, sizeShapeCheckbox, surfaceSeries3DBase, layout.HB, surfaceSeries3DBase.m_bVisible, surfaceSeries3DBase.m_bShowInLegendBox, surfaceSeries3DBase.m_dContourLineWidth, surfaceSeries3DBase.m_toneColor, surfaceSeries3DBase.m_fillStyle, surfaceSeries3DBase.m_title, surfaceSeries3DBase.m_palette, surfaceSeries3DBase.AZ.m_units != null ? surfaceSeries3DBase.AZ.m_units.m_strTitleText : null, 4, layout.P, ref layout.KB, ref layout.LB, ref layout.MB, items, textDrawItemList, legendBox);
                                }
                            }
                            // itemIndex moves on every cell, but seriesIndex moves only when
                            // advanceSeries is true, which keeps the two lists aligned across
                            // header entries.
                            if (advanceSeries)
                                ++seriesIndex;
                            ++itemIndex;
                        }
                    }
                    // FZC gives the clip area for the batched text. If that area has no positive
                    // width or height, the text is skipped, although icons and checkboxes were
                    // already drawn in the loop.
                    RectangleF rectangleF = this.FZC(legendBox, false);
                    if (rectangleF.Height > 0f && rectangleF.Width > 0f)
                    {
                        // The previous clip rectangle is saved and restored so that the batch clip
                        // does not carry over into later drawing.
                        RectangleF clipRect = this.m_rd.GetClipRect();
                        this.m_rd.SetClipRect(rectangleF);
                        this.m_rd.DrawRotatedStringBatch(textDrawItemList, false);
                        this.m_rd.SetClipRect(clipRect);
                    }
                }
                else
                {
                    int offsetX = legendBox.m_horizontalScrollBar != null ? (int)legendBox.m_horizontalScrollBar.Value : 0;
                    int offsetY = legendBox.m_verticalScrollBar != null ? (int)legendBox.m_verticalScrollBar.Value : 0;
                    // Vertical layouts put columns in the outer loop, so each column fills top to
                    // bottom first. Example: 3 entries in a 2x2 grid fill (row 0, col 0), (row 1,
                    // col 0) and (row 0, col 1).
                    for (int column = 0; column < layout.L; ++column)
                    {
                        for (int row = 0; row < layout.J; ++row)
                        {
                            if (itemIndex >= items.Count || seriesIndex >= seriesList.Count)
                                break;
                            bool advanceSeries;
                            if (items[itemIndex].F)
                            {
                                this.BNC(legendBox, layout.A, layout.C, column, row, layout.M, layout.K, offsetX, offsetY, layout.I, layout.GB, legendBox.m_colorCategory, items, itemIndex, out advanceSeries, textDrawItemList);
                            }
                            else
                            {
                                advanceSeries = true;
                                Color colorLegendText = legendBox.m_colorSeriesTitle;
                                // Unlike the horizontal branch, the colour here is read straight
                                // from a point-line or bar title, so other series keep
                                // m_colorSeriesTitle.
                                if (legendBox.m_bUseSeriesTitlesColors)
                                {
                                    PointLineSeries3D pointLineSeries3D = seriesList[seriesIndex] as PointLineSeries3D;
                                    BarSeries3D barSeries3D = seriesList[seriesIndex] as BarSeries3D;
                                    if (pointLineSeries3D != null)
                                        colorLegendText = pointLineSeries3D.m_title.m_color;
                                    else if (barSeries3D != null)
                                        colorLegendText = barSeries3D.m_title.m_color;
                                }
                                int width;
                                int height;
                                int sizeIcon;
                                int sizeShapeCheckbox;
                                int offsetForNextItemX;
                                int offsetForNextItemY;
                                int offsetForNextRowX;
                                int offsetForNextRowY;
                                // PMC receives layout.EC where OMC received hasSurfaces. Its out
                                // values feed the item call by position, as in the horizontal
                                // branch.
                                PMC(legendBox, layout.A, layout.C, layout.I, offsetX, offsetY, row, column, layout.K, layout.M, layout.O, layout.KC, layout.EC, out width, out height, out sizeIcon, out sizeShapeCheckbox, out offsetForNextItemX, out offsetForNextItemY, out offsetForNextRowX, out offsetForNextRowY, ref layout.KB);
                                if (seriesList[seriesIndex] is PointLineSeries3D || seriesList[seriesIndex] is BarSeries3D)
                                {
                                    this.DrawLegendBox3DSeriesItem(legendBox, seriesList[seriesIndex], items[itemIndex].A, colorLegendText, layout.HB, sizeIcon, sizeShapeCheckbox, legendBox.RQ, offsetForNextItemX, offsetForNextItemY, layout.NB, layout.OB, width, height, legendBox.m_bShowCheckboxes, ref textDrawItemList);
                                }
                                else if (seriesList[seriesIndex].AZ != null)
                                {
                                    SurfaceSeries3DBase surfaceSeries3DBase = seriesList[seriesIndex] as SurfaceSeries3DBase;
                                    // QMC also gets layout.T and the m_bReversed flag of AZ, which
                                    // RMC does not receive.
                                    this.QMC(offsetForNextRowX, offsetForNextRowY, surfaceSeries3DBase, layout.HB, layout.T, surfaceSeries3DBase.AZ.m_bReversed, sizeIcon, sizeShapeCheckbox, surfaceSeries3DBase.m_bVisible, surfaceSeries3DBase.m_bShowInLegendBox, surfaceSeries3DBase.m_dContourLineWidth, surfaceSeries3DBase.m_toneColor, surfaceSeries3DBase.m_fillStyle, surfaceSeries3DBase.m_title, surfaceSeries3DBase.m_palette, surfaceSeries3DBase.AZ.m_units != null ? surfaceSeries3DBase.AZ.m_units.m_strTitleText : null, 4, layout.P, ref layout.KB, ref layout.LB, ref layout.MB, items, textDrawItemList, legendBox);
                                }
                            }
                            if (advanceSeries)
                                ++seriesIndex;
                            ++itemIndex;
                        }
                    }
                    RectangleF rectangleF = this.FZC(legendBox, false);
                    if (rectangleF.Height > 0f && rectangleF.Width > 0f)
                    {
                        RectangleF clipRect = this.m_rd.GetClipRect();
                        this.m_rd.SetClipRect(rectangleF);
                        this.m_rd.DrawRotatedStringBatch(textDrawItemList, false);
                        this.m_rd.SetClipRect(clipRect);
                    }
                }
            }
            // This restores the Flat mode replaced at the top, and it also runs when the view has
            // no 3D series.
            if (m_view3D.m_bUseFlatShading)
                this.m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ShadeMode, Arction.RenderingDefinitions.ShadeMode.Flat);
            // The clip is cleared rather than set back to a saved rectangle, so no clip stays
            // active after the legend.
            this.m_rd.SetClipRect(RectangleF.Empty);
            this.m_rd.EnableAntiAlias(true);
        }

        /// <summary>
        /// Fits one series' legend item into the ref sizes. Callers can pass the same variables for
        /// each series, because the widths and label sizes set here only grow. For non-surface
        /// items, itemHeight is overwritten with the title height rather than grown.
        /// </summary>
        internal static void MeasureLegendBox3DItem(LegendBox3D legendBox, LightningChartUltimate.CC measureText, bool skipIcon, ref int itemWidth, ref int itemHeight, ref int titleWidth, ref int titleHeight, ref int firstLabelWidth, ref int lastLabelWidth, ref int maxLabelWidth, ref int labelHeight, SeriesBase3D series, ref Rectangle titleRect)
        {
            // width starts with a 4-pixel gap, and each shown checkbox or icon adds its size plus
            // another 4.
            int width = 4;
            bool horizontal = legendBox.m_layout == LegendBoxLayout.Horizontal || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan;
            SeriesTitle3DBase seriesTitle3DBase = null;
            bool showLabels = true;
            LegendBoxSurfaces surfaceScale = null;
            ValueRangePalette valueRangePalette = null;
            string text = "";
            // Only surface series get a palette and possibly a surface scale. Point-line and bar
            // series keep showLabels true and a null palette, so MeasurePaletteLabels changes
            // nothing for them.
            if (series is PointLineSeries3D)
                seriesTitle3DBase = (series as PointLineSeries3D).m_title;
            else if (series is BarSeries3D)
                seriesTitle3DBase = (series as BarSeries3D).m_title;
            else if (series is SurfaceSeries3DBase)
            {
                SurfaceSeries3DBase surfaceSeries3DBase = series as SurfaceSeries3DBase;
                seriesTitle3DBase = surfaceSeries3DBase.m_title;
                // The scale is used only while the legend's surface scale is visible. Otherwise a
                // surface series is measured like a plain item.
                if (legendBox.m_legendBoxSurfaceScale.m_bVisible)
                    surfaceScale = legendBox.m_legendBoxSurfaceScale;
                valueRangePalette = surfaceSeries3DBase.m_palette;
                // showLabels is derived from the palette by WE.YB and later decides whether the
                // label height is added.
                showLabels = global::A.WE.YB(valueRangePalette);
            }
            if (seriesTitle3DBase != null)
            {
                if (surfaceScale != null)
                {
                    // With the title on top, the title rectangle counts as it is. In any other
                    // position its sides swap: an 80x14 title raises titleWidth to at least 14 and
                    // titleHeight to at least 80.
                    if (legendBox.m_legendBoxSurfaceScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
                    {
                        if (titleWidth < titleRect.Width)
                            titleWidth = titleRect.Width;
                        if (titleHeight < titleRect.Height)
                            titleHeight = titleRect.Height;
                    }
                    else
                    {
                        if (titleWidth < titleRect.Height)
                            titleWidth = titleRect.Height;
                        if (titleHeight < titleRect.Width)
                            titleHeight = titleRect.Width;
                    }
                }
                else
                {
                    if (titleWidth < titleRect.Width)
                        titleWidth = titleRect.Width;
                    if (titleHeight < titleRect.Height)
                        titleHeight = titleRect.Height;
                }
            }
            // Palette labels are measured for every series, and a null palette leaves the label
            // sizes unchanged.
            LightningChartUltimate.MeasurePaletteLabels(valueRangePalette, series, measureText, legendBox.m_fontValueText, ref firstLabelWidth, ref lastLabelWidth, ref maxLabelWidth, ref labelHeight);
            if (horizontal)
            {
                if (surfaceScale != null)
                {
                    // Surface items get their width from WE.WB, which receives itemWidth and
                    // titleRect by ref along with the 4-pixel spacing.
                    global::A.WE.WB(legendBox, surfaceScale, skipIcon, 4, measureText, ref itemWidth, series, valueRangePalette, text, ref titleRect);
                }
                else
                {
                    // Example: checkboxes with RQ 12 and icons with SQ 16 give 4 + 16 + 20 = 40,
                    // so a 60-pixel title makes itemWidth at least 100.
                    if (legendBox.m_bShowCheckboxes)
                        width += legendBox.RQ + 4;
                    if (legendBox.m_bShowIcons)
                        width += legendBox.SQ + 4;
                    int totalWidth = width + titleWidth;
                    if (itemWidth < totalWidth)
                        itemWidth = totalWidth;
                    itemHeight = titleRect.Height;
                }
            }
            else if (surfaceScale != null)
            {
                global::A.WE.WB(legendBox, surfaceScale, skipIcon, 4, measureText, ref itemWidth, series, valueRangePalette, text, ref titleRect);
            }
            else
            {
                if (legendBox.m_bShowCheckboxes)
                    width += legendBox.RQ + 4;
                // Unlike the horizontal branch, this one honours skipIcon, so measuring without
                // the icon leaves out SQ + 4.
                if (legendBox.m_bShowIcons && !skipIcon)
                    width += legendBox.SQ + 4;
                int totalWidth = width + titleWidth;
                if (itemWidth < totalWidth)
                    itemWidth = totalWidth;
                itemHeight = titleRect.Height;
            }
            // Only surface items continue past this point. Their height stacks spacing, title,
            // scale and labels.
            if (surfaceScale == null)
                return;
            int height = 4;
            if (legendBox.m_legendBoxSurfaceScale.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
            {
                // Example, title on top in a vertical layout: 4 + (title 14 + 4) +
                // (m_iScaleSizeDim1 100 + 4) + labels 12 = 138.
                height += titleHeight + 4;
                if (legendBox.m_legendBoxSurfaceScale.m_bVisible)
                {
                    height = !horizontal ? height + surfaceScale.m_iScaleSizeDim1 + 4 : height + surfaceScale.m_iScaleSizeDim2 + 4;
                    if (showLabels)
                        height += labelHeight;
                }
            }
            else
            {
                int scaleSize = 0;
                if (legendBox.m_legendBoxSurfaceScale.m_bVisible)
                {
                    // Vertical layouts use m_iScaleSizeDim1 and horizontal ones use
                    // m_iScaleSizeDim2, the same choice as in the top-title case.
                    scaleSize = !horizontal ? surfaceScale.m_iScaleSizeDim1 : surfaceScale.m_iScaleSizeDim2;
                    if (showLabels)
                        height += labelHeight + 4;
                }
                // The larger of the scale size and the title rectangle's width is added. Example:
                // labels 12, scale 100 and title width 80 give 4 + 12 + 4 + 100 + 4 = 124.
                height = scaleSize >= titleRect.Width ? height + (scaleSize + 4) : height + (titleRect.Width + 4);
            }
            // itemHeight is only raised here, so a taller value left by an earlier call is kept.
            if (itemHeight < height)
                itemHeight = height;
        }

        /// <summary>
        /// Raises the label-width and label-height maxima using the text WE.ZB returns for palette
        /// indices. The first label uses index -1, the last uses count - 1, and the loop scans
        /// every step for the widest.
        /// </summary>
        private static void MeasurePaletteLabels(ValueRangePalette palette, object series, LightningChartUltimate.CC measureText, Font font, ref int firstLabelWidth, ref int lastLabelWidth, ref int maxLabelWidth, ref int labelHeight)
        {
            // A null palette, or one with no entries in OQ, leaves every output unchanged.
            if (palette == null || palette.OQ.Count <= 0)
                return;
            string firstLabel = global::A.WE.ZB(series, palette, -1);
            Rectangle firstRect = measureText(firstLabel, font);
            if (firstLabelWidth < firstRect.Width)
                firstLabelWidth = firstRect.Width;
            if (labelHeight < firstRect.Height)
                labelHeight = firstRect.Height;
            int count = palette.OQ.Count;
            if (0 >= count)
                return;
            string lastLabel = global::A.WE.ZB(series, palette, count - 1);
            Rectangle lastRect = measureText(lastLabel, font);
            if (lastLabelWidth < lastRect.Width)
                lastLabelWidth = lastRect.Width;
            if (labelHeight < lastRect.Height)
                labelHeight = lastRect.Height;
            // Example: 5 steps give labels for indices -1, 4, then 0 to 4. Only the loop feeds
            // maxLabelWidth, so the -1 label counts toward firstLabelWidth and labelHeight but not
            // toward the widest label.
            for (int index = 0; index < count; ++index)
            {
                string label = global::A.WE.ZB(series, palette, index);
                Rectangle labelRect = measureText(label, font);
                if (maxLabelWidth < labelRect.Width)
                    maxLabelWidth = labelRect.Width;
                if (labelHeight < labelRect.Height)
                    labelHeight = labelRect.Height;
            }
        }

        /// <summary>
        /// Builds the Fill for one step of a surface legend scale from the surface fill style.
        /// Styles not handled below return the Fill as constructed.
        /// </summary>
        private static Fill CreatePaletteStepFill(SurfaceFillStyle fillStyle, ValueRangePalette palette, List<PaletteStep> steps, Color toneColor, int stepIndex, bool horizontal, bool reversed)
        {
            Fill fill = new Fill(null);
            if (fillStyle == SurfaceFillStyle.PalettedByY || fillStyle == SurfaceFillStyle.PalettedByValue)
            {
                // With no steps, the fill is transparent and solid.
                if (steps == null || steps.Count < 1)
                {
                    fill.m_color = Color.Transparent;
                    fill.m_colorGradient = fill.m_color;
                    fill.m_enumGradientFillType = GradientFill.Solid;
                }
                else if (palette.m_type == PaletteType.Uniform || steps.Count < 2 || stepIndex == 0)
                {
                    fill.m_color = steps[stepIndex].m_color;
                    fill.m_colorGradient = steps[stepIndex].m_color;
                    fill.m_enumGradientFillType = GradientFill.Solid;
                }
                else
                {
                    // Other steps blend from the previous step's colour into this one, so step 3
                    // runs from steps[2] to steps[3]. Horizontal scales use direction 0, vertical
                    // ones 90, or 270 when reversed.
                    fill.m_color = steps[stepIndex - 1].m_color;
                    fill.m_colorGradient = steps[stepIndex].m_color;
                    if (horizontal)
                        fill.m_dGradientDirection = 0.0;
                    else
                        fill.m_dGradientDirection = reversed ? 270.0 : 90.0;
                    fill.m_enumGradientFillType = GradientFill.Linear;
                }
                fill.m_enumStyle = RectFillStyle.ColorOnly;
            }
            else if (fillStyle == SurfaceFillStyle.Toned)
            {
                fill.m_color = toneColor;
                fill.m_colorGradient = toneColor;
                fill.m_enumStyle = RectFillStyle.ColorOnly;
                fill.m_enumGradientFillType = GradientFill.Solid;
            }
            else if (fillStyle == SurfaceFillStyle.FromSurfacePoints)
            {
                // FromSurfacePoints ignores the palette and uses a fixed red-to-violet gradient.
                // It uses direction 90 when horizontal and 0 otherwise, the opposite of the
                // paletted gradient.
                fill.m_color = Color.Red;
                fill.m_colorGradient = Color.Violet;
                if (horizontal)
                    fill.m_dGradientDirection = 90.0;
                else
                    fill.m_dGradientDirection = 0.0;
                fill.m_enumGradientFillType = GradientFill.Linear;
            }
            else if (fillStyle == SurfaceFillStyle.None)
                fill.m_enumStyle = RectFillStyle.None;
            return fill;
        }

        /// <summary>
        /// Draws one point-line or bar legend item: the icon, the optional checkbox and the title,
        /// whose text is queued into textItems instead of being drawn. The clipped title and
        /// checkbox rectangles are written to members of the series' XV, or set to Rectangle.Empty
        /// when hidden.
        /// </summary>
        private void DrawLegendBox3DSeriesItem(LegendBoxBase legendBox, object series, string title, Color titleColor, Font font, int checkBoxX, int checkBoxY, int checkBoxSize, int iconX, int iconY, int iconWidth, int iconHeight, int titleX, int titleY, bool showCheckBox, ref List<BatchTextDrawItem> textItems)
        {
            if (legendBox.m_bShowIcons)
            {
                // scrolled is set when either scroll bar's QP is non-zero, and it forces the
                // cached icon draw data to be rebuilt at the current position.
                bool scrolled = false;
                if (legendBox.m_horizontalScrollBar != null && legendBox.m_horizontalScrollBar.QP != 0)
                    scrolled = true;
                if (legendBox.m_verticalScrollBar != null && legendBox.m_verticalScrollBar.QP != 0)
                    scrolled = true;
                if (series is SeriesBase3D)
                {
                    SeriesBase3D seriesBase3D = series as SeriesBase3D;
                    if (series is BarSeries3D)
                    {
                        // Cached draw data is reused unless it is absent, legendBox.CP is set, or
                        // the legend is scrolled. The old data is disposed before it is replaced.
                        if ((seriesBase3D.YV == null || legendBox.CP) || scrolled)
                        {
                            DrawData.Dispose(seriesBase3D.YV);
                            // The bar icon is anchored at the horizontal centre of the icon cell,
                            // at height iconY.
                            seriesBase3D.YV = this.m_rd.Make3DBarShape2DDrawData(new PointFloat(iconX + iconWidth / 2f, iconY), new SizeFloat(iconWidth, iconHeight), (series as BarSeries3D).m_shape, ConversionRoutines.C(seriesBase3D.m_material.DiffuseColor));
                        }
                        // The clip rectangle starts half an icon width above iconY; with iconY 50
                        // and iconWidth 16 its top is 42. EZC takes it by ref, and the icon is
                        // drawn only when EZC returns true, clipped to the rectangle EZC leaves.
                        RectangleF rectangleF = new RectangleF(iconX, iconY - iconWidth / 2, iconWidth, iconHeight);
                        if (this.EZC(legendBox, ref rectangleF, false))
                        {
                            RectangleF clipRect = this.m_rd.GetClipRect();
                            this.m_rd.SetClipRect(rectangleF);
                            this.m_rd.DrawWithDrawData(seriesBase3D.YV);
                            this.m_rd.SetClipRect(clipRect);
                        }
                    }
                    else if (series is PointLineSeries3D)
                    {
                        PointLineSeries3D pointLineSeries3D = series as PointLineSeries3D;
                        if (pointLineSeries3D.m_bPointsVisible)
                        {
                            if ((pointLineSeries3D.QIB == null || legendBox.CP) || scrolled)
                            {
                                DrawData.Dispose(pointLineSeries3D.QIB);
                                // Here iconWidth / 2 is integer division, unlike the bar's / 2f,
                                // so a width of 15 centres the shape at iconX + 7.
                                pointLineSeries3D.QIB = this.m_rd.MakeShapeDrawData(new PointFloat(iconX + iconWidth / 2, iconY), iconWidth, iconHeight, pointLineSeries3D.m_pointStyle.m_shape, ConversionRoutines.C(pointLineSeries3D.m_material.DiffuseColor));
                            }
                            RectangleF rectangleF = new RectangleF(iconX, iconY - iconWidth / 2, iconWidth, iconHeight);
                            if (this.EZC(legendBox, ref rectangleF, false))
                            {
                                RectangleF clipRect = this.m_rd.GetClipRect();
                                this.m_rd.SetClipRect(rectangleF);
                                this.m_rd.DrawWithDrawData(pointLineSeries3D.QIB);
                                this.m_rd.SetClipRect(clipRect);
                            }
                        }
                        if (pointLineSeries3D.m_bLineVisible)
                        {
                            if ((pointLineSeries3D.MDB == null || legendBox.CP) || scrolled)
                            {
                                // DisposeAndNull leaves the field null until the new draw data is
                                // assigned on the next line.
                                DrawData.DisposeAndNull(ref pointLineSeries3D.MDB);
                                // The line icon is a two-point segment across the icon cell at
                                // iconY. It uses the series' line width, pattern and anti-aliasing
                                // setting.
                                pointLineSeries3D.MDB = this.m_rd.MakeLegendIconLineDrawData(iconWidth, new PointFloat[2]
                {
                  new PointFloat( iconX,  iconY),
                  new PointFloat( iconX + iconWidth,  iconY)
                }, false, pointLineSeries3D.m_lineStyle.m_fWidth, pointLineSeries3D.m_lineStyle.m_enumPattern, pointLineSeries3D.m_lineStyle.m_enumAntiAliasing, pointLineSeries3D.m_lineStyle.JO, LineJointMitering.Round, true, false);
                            }
                            RectangleF rectangleF = new RectangleF(iconX, iconY - iconWidth / 2, iconWidth, iconHeight);
                            if (this.EZC(legendBox, ref rectangleF, false))
                            {
                                RectangleF clipRect = this.m_rd.GetClipRect();
                                this.m_rd.SetClipRect(rectangleF);
                                this.m_rd.DrawWithDrawData(pointLineSeries3D.MDB);
                                this.m_rd.SetClipRect(clipRect);
                            }
                        }
                    }
                }
            }
            // The cast expects a SeriesBase3D, and DrawLegendBox3D calls this method only for
            // point-line and bar series.
            SeriesBase3D seriesItem = series as SeriesBase3D;
            // An empty title rectangle is first given the measured text size, then moved to the
            // title position.
            if (seriesItem.XV.C == RectangleF.Empty)
                seriesItem.XV.C = this.BG(title, font);
            seriesItem.XV.C.X = titleX;
            seriesItem.XV.C.Y = titleY;
            RectangleF cornerAroundShape = RectangleF.Empty;
            // The highlight colour applies when the series is highlighted, or when the mouse is
            // over it and mouse-over highlighting is enabled. && binds tighter than ||.
            if (seriesItem.LO == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBox.m_bHighlightSeriesWhenMouseOverTitle || seriesItem.IsHighlighted())
                titleColor = legendBox.m_colorHighlightSeriesTitle;
            // The full title size is measured again before clipping, so it can be compared with
            // the clipped width.
            Rectangle rectangle = this.BG(title, font);
            RectangleF rect = new RectangleF(titleX, titleY, rectangle.Width, rectangle.Height);
            if (this.EZC(legendBox, ref rect, false))
            {
                // If clipping narrowed the rectangle, CZC receives the title and rect by ref, with
                // BG as the measuring function, before the text is queued.
                if (rect.Width < rectangle.Width)
                    CZC(ref title, font, this.BG, ref rect, titleX);
                // The text is only queued here. DrawLegendBox3D draws the whole batch after the
                // grid, clipped to the legend area.
                textItems.Add(new BatchTextDrawItem(legendBox, null, title, new PointFloat(titleX, titleY), font, titleColor, Alignment.Far, Alignment.Far, 0.0, ref cornerAroundShape));
                seriesItem.XV.C = new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
            }
            else
                seriesItem.XV.C = Rectangle.Empty;
            if (!showCheckBox)
                return;
            // The check mark shows the series' m_bVisible flag, and stays unchecked for a non-3D
            // series.
            bool isChecked = false;
            SeriesBase3D checkBoxSeries = series as SeriesBase3D;
            RectangleF checkBoxRect = new RectangleF(checkBoxX, checkBoxY, checkBoxSize, checkBoxSize);
            if (this.EZC(legendBox, ref checkBoxRect, false))
            {
                if (checkBoxSeries != null)
                {
                    isChecked = checkBoxSeries.m_bVisible;
                    checkBoxSeries.XV.A = new Rectangle((int)checkBoxRect.X, (int)checkBoxRect.Y, (int)checkBoxRect.Width, (int)checkBoxRect.Height);
                }
                RectangleF clipRect = this.m_rd.GetClipRect();
                this.m_rd.SetClipRect(checkBoxRect);
                this.m_rd.DrawCheckBox(checkBoxX, checkBoxY, checkBoxSize, legendBox.QQ, isChecked, this.m_view3D.m_legendBox3D.m_colorCheckBox, this.m_view3D.m_legendBox3D.m_colorCheckMark);
                this.m_rd.SetClipRect(clipRect);
            }
            else
            {
                // When the checkbox is clipped away, its stored rectangle is cleared so an old
                // position is not kept.
                if (checkBoxSeries == null)
                    return;
                checkBoxSeries.XV.A = Rectangle.Empty;
            }
        }

        /// <summary>
        /// Produces minor tick values between consecutive major ticks, plus values beyond the first
        /// and last major ticks that stay within the axis minimum and maximum. A null array or
        /// fewer than two major ticks gives an empty array.
        /// </summary>
        private double[] CalculateMinorTickValues(double[] majorValues, Axis3DBase axis)
        {
            if (majorValues == null)
                return new double[0];
            int majorCount = majorValues.Length;
            if (majorCount < 2)
                return new double[0];
            // capacity allows m_iMinorDivCount values per interval plus m_iMinorDivCount at each
            // end, which is the most the three loops can write.
            int capacity = (majorCount - 1) * axis.m_iMinorDivCount + 2 * axis.m_iMinorDivCount;
            double[] minorValues = new double[capacity];
            int count = 0;
            double value;
            double step = 0.0;
            double start;
            int firstDivision = 0;
            // With visible major ticks, division 0 is skipped because it falls exactly on a major
            // tick.
            if (axis.m_majorTickStyle != null && axis.m_majorTickStyle.m_bVisible)
                firstDivision = 1;
            for (int major = 0; major < majorCount - 1; ++major)
            {
                start = majorValues[major];
                // Example: major ticks 0, 10 and 20 with 5 divisions and visible major ticks give
                // 2, 4, 6, 8, 12, 14, 16 and 18.
                double divisionStep = (majorValues[major + 1] - start) / axis.m_iMinorDivCount;
                for (int division = firstDivision; division < axis.m_iMinorDivCount; ++division)
                {
                    value = start + division * divisionStep;
                    minorValues[count] = value;
                    ++count;
                }
            }
            // Below the first major tick, the linear step repeats the first interval's spacing.
            // The logarithmic step is the first major value divided by the division count.
            if (axis.m_scaleType == ScaleType.Logarithmic)
                step = majorValues[0] / axis.m_iMinorDivCount;
            else
                step = (majorValues[1] - majorValues[0]) / axis.m_iMinorDivCount;
            for (int division = 0; division < axis.m_iMinorDivCount; ++division)
            {
                // Values run downwards from one step below the first major tick and are appended
                // after the in-between values, so the result is not sorted. Example: first major
                // 0, step 2 and minimum -5 add -2 and -4.
                value = majorValues[0] - step - division * step;
                if (value >= axis.m_dMinimum)
                {
                    minorValues[count] = value;
                    ++count;
                }
            }
            // Above the last major tick, the linear step repeats the last interval's spacing. The
            // logarithmic step is the last major times m_dLogBase, divided by the division count.
            if (axis.m_scaleType == ScaleType.Logarithmic)
                step = majorValues[majorCount - 1] * axis.m_dLogBase / axis.m_iMinorDivCount;
            else
                step = (majorValues[majorCount - 1] - majorValues[majorCount - 2]) / axis.m_iMinorDivCount;
            for (int division = firstDivision; division < axis.m_iMinorDivCount; ++division)
            {
                // These values start at the last major tick itself and respect firstDivision.
                // Example: last major 20, step 2 and maximum 25 with visible major ticks add 22
                // and 24.
                value = majorValues[majorCount - 1] + division * step;
                if (value <= axis.m_dMaximum)
                {
                    minorValues[count] = value;
                    ++count;
                }
            }
            // The array is cut down to the number of values actually written.
            if (count < capacity * 2)
                Array.Resize<double>(ref minorValues, count);
            return minorValues;
        }

        /// <summary>
        /// Builds a world-space ray from a screen point. The point is mapped to normalized device
        /// coordinates over the viewport size and divided by the projection's x and y scale to get
        /// a view-space direction at depth 1. The inverted view matrix then carries the camera
        /// origin and this direction into world space.
        /// </summary>
        internal SharpDX.Ray CreatePickRay(SharpDX.Vector2 screenPoint, SharpDX.Matrix view, SharpDX.Matrix projection)
        {
            // screenPoint is divided by these sizes, so it must be measured within the same area
            // they describe.
            float viewportWidth = au - (float)this.GM - IM;
            float viewportHeight = at - (float)this.HM - JM;
            float scaleX = projection[0, 0];
            float scaleY = projection[1, 1];
            // Example: with viewport width 800 and projection[0,0] of 1.5, X 600 gives (1.5 - 1) /
            // 1.5 ≈ 0.333. Screen Y is negated because it grows downwards while view-space Y grows
            // upwards.
            float directionX = (2f * screenPoint.X / viewportWidth - 1f) / scaleX;
            float directionY = (-2f * screenPoint.Y / viewportHeight + 1f) / scaleY;
            // The eye is the view-space origin. TransformCoordinate moves it to the camera
            // position in world space, while TransformNormal rotates the direction without
            // translating it.
            SharpDX.Vector3 eye = new SharpDX.Vector3(0.0f, 0.0f, 0.0f);
            SharpDX.Vector3 direction = new SharpDX.Vector3(directionX, directionY, 1f);
            SharpDX.Matrix inverseView = SharpDX.Matrix.Invert(view);
            SharpDX.Vector3 origin = SharpDX.Vector3.TransformCoordinate(eye, inverseView);
            SharpDX.Vector3 worldDirection = SharpDX.Vector3.TransformNormal(direction, inverseView);
            // Normalizing gives the returned ray a direction of unit length.
            worldDirection.Normalize();
            return new SharpDX.Ray(origin, worldDirection);
        }

        /// <summary>
        /// Updates each wall's distance from the camera position, drops walls for which SWD returns
        /// true, and returns the rest sorted with ISC in a new list, leaving walls unchanged in
        /// order.
        /// </summary>
        private List<WallBase> SortWallsByDistance(List<WallBase> walls, float depth)
        {
            SharpDX.Vector3 cameraPosition = this.m_view3D.m_camera.VW;
            foreach (WallBase wallBase in walls)
                this.m_rd.CalculateWallDistance(wallBase.RBB, ref cameraPosition, ref wallBase.WBB);
            List<WallBase> wallBaseList = new List<WallBase>();
            foreach (WallBase wallBase in walls)
            {
                if (!wallBase.SWD(cameraPosition))
                    wallBaseList.Add(wallBase);
            }
            Comparison<WallBase> comparison = new Comparison<WallBase>(this.ISC);
            // List.Sort is not stable, so walls that compare equal may come out in any order.
            wallBaseList.Sort(comparison);
            return wallBaseList;
        }
    }
}
