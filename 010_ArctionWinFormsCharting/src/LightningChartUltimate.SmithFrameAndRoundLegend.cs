/*
 * Renders round (polar and Smith) chart views through the shared renderer m_rd. DUC draws one
 * Smith frame in a fixed order: layout and margins first, then the graph-area fill and layers
 * under a saved clip, then the remaining layers. XTC lays out and draws the polar legend box. It
 * collects title entries, walks them over a row and column grid, and hands each series or sector
 * to BUC, which draws its icon, text and checkbox and records their rectangles. ZTC and YTC draw a
 * round view's graph fill and zoom-rectangle feedback. CUC and AUC build rotated batch text items
 * for series titles and axis titles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate
    {
	#region Methods / Rendering

        /// <summary>
        /// Draws a whole Smith view frame. Nothing is drawn when m_viewSmith is null, but
        /// InitializeXYDraw still runs first. Any exception inside the try block is reported once
        /// through GJC as a warning of type DrawingOfImageFailed and is not rethrown, so the
        /// anti-alias reset and BHD after the block run on both the normal and the failing path.
        /// </summary>
        private void DUC()
        {
            m_rd.InitializeXYDraw();
            if (m_viewSmith == null) {
                return;
            }
            m_viewSmith.YEC(this);
            m_viewSmith.SOD();
            // UFC runs only when the A.QB.F flag is set on DS.
            if (m_viewSmith.DS.HasFlag(A.QB.F))
                m_viewSmith.UFC();
            // Anti-aliasing is on only for levels above 1. For example, level 1 leaves it off and
            // level 2 turns it on.
            m_rd.EnableAntiAlias((1u < m_renderOptions.m_uiAntiAliasLevel));
            if (m_viewSmith.EGC()) {
                m_viewSmith.TFC();
            }
            try {
                A.XD scales_reset_info;
                RectangleF previousClip;
                // When KF is set, the clip starts as the full view rectangle from (0, 0) to
                // ViewSize, before any margins are applied.
                if (KF) {
                    RectangleF rect = new RectangleF(0, 0, m_viewSmith.ViewSize.Width, m_viewSmith.ViewSize.Height);
                    m_rd.SetClipRect(rect);
                }
                EOC();
                // EPD receives FF and BG and returns the A.XD value that is passed to OUC at the
                // end of the frame. It must stay alive across all the drawing steps in between.
                scales_reset_info = m_viewSmith.EPD(FF, BG);
                // The renderer margins are taken from the view's four margin fields after EPD. The
                // margins-changed event is raised only after the renderer has them.
                m_rd.SetMargins(m_viewSmith.m_iMarginLeft, m_viewSmith.m_iMarginTop, m_viewSmith.m_iMarginRight, m_viewSmith.m_iMarginBottom);
                m_viewSmith.RaiseMarginsChangedEvent();
                // The view is laid out for its graph area (natural diameter, axis, series) before it is drawn.
                m_viewSmith.UpdateDeploymentForResize();

                FUC();
                // XOD() returns the view's current clip so it can be restored after the graph-area
                // layers. GUC(true), JUC, KUC, GUC(false), YTC, IUC and LUC all draw under the
                // clip in force here.
                previousClip = m_viewSmith.XOD();
                // The graph fill is drawn before every other layer so that those layers paint over
                // it.
                ZTC(m_viewSmith);

                // GUC is called twice, with true before JUC and KUC and with false after them.
                // This brackets those two calls.
                GUC(true);
                JUC();
                KUC();
                GUC(false);
                // Zoom and pan rectangles come after the series layers so they stay visible on top
                // of them.
                YTC(m_viewSmith);
                IUC();

                LUC();
                // The clip saved at the XOD() call is restored before the layers that are drawn
                // outside it.
                m_viewSmith.XOD(previousClip);
                m_viewSmith.DHD();
                NUC();
                // Receives the value EPD returned at the start of the frame.
                OUC(scales_reset_info);
                m_viewSmith.DGC();
            } catch (Exception E) {
                GJC(MessageSeverity.Warning, MessageType.DrawingOfImageFailed, this, E.ToString(),
                    E.StackTrace, false, E);
            }

            m_rd.EnableAntiAlias(false);
            m_viewSmith.BHD();
        }
        /// <summary>
        /// Lays out and draws the polar view's legend box from the precomputed A.BE layout. It
        /// returns early when there is no renderer or the legend box is missing or hidden. Entries
        /// are collected into listItems, and listSeriesReferences holds one reference per
        /// non-category entry. The two lists stay in step because each non-category add is paired
        /// with exactly one reference add. All text goes into one batch, drawn clipped once after
        /// the grid walk, and the renderer clip is cleared on exit.
        /// </summary>
        private void XTC(A.BE layout)
        {
            if (m_rd == null || m_viewPolar.m_legendBox == null || !m_viewPolar.m_legendBox.m_bVisible)
                return;
            m_rd.EnableAntiAlias(false);
            Views.ViewPolar.LegendBoxPolar legendBox = m_viewPolar.m_legendBox as Views.ViewPolar.LegendBoxPolar;
            legendBox.RQ = (int)(legendBox.PQ * FF);
            if (legendBox != null)
                legendBox.YEC(m_viewPolar);
            // A fixed spacing of 5 is passed to MNC and to the position helpers BNC, OMC and PMC,
            // so the icon offsets agree between measuring and drawing.
            int iIconSpace = 5;
            List<SeriesPolar.SeriesBasePolar> seriesList = m_viewPolar.HPD();
            MNC(legendBox, layout.A, layout.C, layout.F, layout.H, iIconSpace, false);
            // The legend body is built only when there is at least one polar series or a non-empty
            // sector list. Otherwise only MNC runs and the clip is cleared.
            if (seriesList.Count > 0 || (m_viewPolar.m_listSectors != null && m_viewPolar.m_listSectors.Count > 0))
            {
                List<A.JD> listItems = new List<A.JD>();
                List<object> listSeriesReferences = new List<object>();
                // SeriesType grouping lists area series, then line series, then sectors. Each
                // group is preceded by a category header only when layout.LC, GC or MC is set.
                // Each A.JD entry holds its text, an empty rectangle, and true for a category
                // header or false for a series row.
                if (legendBox.m_enumCategorization == PolarLegendBoxCategorization.SeriesType)
                {
                    if (layout.LC)
                        listItems.Add(new A.JD(legendBox.NV, RectangleF.Empty, true));
                    // Only series with m_bShowInLegendBox set get an entry. A series with the flag
                    // cleared produces neither an entry nor a reference.
                    for (int t = 0; t < m_viewPolar.m_listAreaSeriesPolar.Count; t++)
                    {
                        SeriesPolar.AreaSeriesPolar series = m_viewPolar.m_listAreaSeriesPolar[t];
                        if (series.m_bShowInLegendBox)
                        {
                            listItems.Add(new A.JD(series.m_title.m_strTitleText, RectangleF.Empty, false));
                            listSeriesReferences.Add(series);
                        }
                    }

                    if (layout.GC)
                        listItems.Add(new A.JD(legendBox.OV, RectangleF.Empty, true));
                    for (int t = 0; t < m_viewPolar.m_listPolarLineSeries.Count; t++)
                    {
                        SeriesPolar.PointLineSeriesPolar series = m_viewPolar.m_listPolarLineSeries[t];
                        if (series.m_bShowInLegendBox)
                        {
                            listItems.Add(new A.JD(series.m_title.m_strTitleText, RectangleF.Empty, false));
                            listSeriesReferences.Add(series);
                        }
                    }

                    if (layout.MC)
                        listItems.Add(new A.JD(legendBox.PV, RectangleF.Empty, true));

                    //Sectors
                    if (m_viewPolar.m_listSectors != null)
                    {
                        IList<SeriesPolar.Sector> sector_list = m_viewPolar.m_listSectors;
                        foreach (SeriesPolar.Sector sector in sector_list)
                        {
                            if (sector.m_bShowInLegendBox)
                            {
                                listItems.Add(new A.JD(sector.m_title.m_strTitleText, RectangleF.Empty, false));
                                listSeriesReferences.Add(sector);
                            }
                        }
                    }
                }
                else if (legendBox.m_enumCategorization == PolarLegendBoxCategorization.Axes)
                {
                    // Axes grouping emits one category header per axis, titled with the axis
                    // title, followed by that axis's series from IPD. Sectors are listed under an
                    // axis only when their FP is that same axis. A sector that matches no axis is
                    // left out.
                    foreach (Axes.AxisPolar axis in m_viewPolar.TV)
                    {
                        listItems.Add(new A.JD(axis.m_title.m_strTitleText, RectangleF.Empty, true));
                        foreach (SeriesPolar.SeriesBasePolar series in m_viewPolar.IPD(axis))
                        {
                            if (series.m_bShowInLegendBox)
                            {
                                listItems.Add(new A.JD(series.m_title.m_strTitleText, RectangleF.Empty, false));
                                listSeriesReferences.Add(series);
                            }
                        }
                        if (m_viewPolar.m_listSectors != null)
                        {
                            IList<SeriesPolar.Sector> sector_list = m_viewPolar.m_listSectors;
                            foreach (SeriesPolar.Sector sector in sector_list)
                            {
                                if (sector.FP == axis && sector.m_bShowInLegendBox)
                                {
                                    listItems.Add(new A.JD(sector.m_title.m_strTitleText, RectangleF.Empty, false));
                                    listSeriesReferences.Add(sector);
                                }
                            }
                        }
                    }
                }
                else  //Series name order
                {
                    // In the default order, entries follow HPD's series order, and the sectors are
                    // appended after all series.
                    for (int t = 0; t < seriesList.Count; t++)
                    {
                        SeriesPolar.SeriesBasePolar series = seriesList[t];
                        if (series.m_bShowInLegendBox)
                        {
                            listItems.Add(new A.JD(series.m_title.m_strTitleText, RectangleF.Empty, false));
                            listSeriesReferences.Add(series);
                        }
                    }
                    //Sectors
                    if (m_viewPolar.m_listSectors != null)
                    {
                        IList<SeriesPolar.Sector> sector_list = m_viewPolar.m_listSectors;
                        foreach (SeriesPolar.Sector sector in sector_list)
                        {
                            if (sector.m_bShowInLegendBox)
                            {
                                listItems.Add(new A.JD(sector.m_title.m_strTitleText, RectangleF.Empty, false));
                                listSeriesReferences.Add(sector);
                            }
                        }
                    }
                }
                // items_to_layout walks listItems once per grid cell, while seriesIndex walks
                // listSeriesReferences. seriesIndex advances only when useItem is true. For series
                // rows useItem is always true, and for category rows BNC decides it.
                int seriesIndex = 0;
                int items_to_layout = 0;
                // Horizontal layouts fill rows first: the outer index runs to layout.J and the
                // inner to layout.L. The index in layout.L's range is always passed to BNC first,
                // and the one in layout.J's range is passed to OMC first. The vertical branch
                // keeps the same argument meaning with its loops swapped.
                if (legendBox.m_layout == LegendBoxLayout.Horizontal
                    || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
                {
                    // A missing scroll bar counts as offset 0. Scroll values are truncated to int
                    // before being used as pixel offsets.
                    int hScrollValue = legendBox.m_horizontalScrollBar != null ? (int)legendBox.m_horizontalScrollBar.Value : 0;
                    int vScrollValue = legendBox.m_verticalScrollBar != null ? (int)legendBox.m_verticalScrollBar.Value : 0;
                    List<BatchTextDrawItem> listBatchItems = new List<BatchTextDrawItem>();
                    for (int i = 0; i < layout.J; i++)
                    {
                        for (int ii = 0; ii < layout.L; ii++)
                        {
                            // Once every entry is placed, this break leaves only the inner loop.
                            // The later outer passes then break at once without placing anything.
                            if (items_to_layout >= listItems.Count)
                                break;
                            bool useItem;
                            if (listItems[items_to_layout].F)
                            {
                                BNC(
                                    legendBox,
                                    layout.A,
                                    layout.C,
                                    ii,
                                    i,
                                    layout.M,
                                    layout.K,
                                    hScrollValue,
                                    vScrollValue,
                                    iIconSpace,
                                    layout.GB,
                                    legendBox.m_colorCategory,
                                    listItems,
                                    items_to_layout,
                                    out useItem,
                                    listBatchItems);
                            }
                            else
                            {
                                useItem = true;
                                // The legend-wide title color is the default. When
                                // m_bUseSeriesTitlesColors is set, the series' or sector's own
                                // title color replaces it.
                                Color seriesTitleColor = legendBox.m_colorSeriesTitle;
                                object item = listSeriesReferences[seriesIndex];
                                SeriesPolar.PointLineSeriesPolar series_ttv_polar = item as SeriesPolar.PointLineSeriesPolar;
                                if (legendBox.m_bUseSeriesTitlesColors && item is SeriesPolar.SeriesBasePolar)
                                    seriesTitleColor = (item as SeriesPolar.SeriesBasePolar).m_title.m_color;
                                else if (legendBox.m_bUseSeriesTitlesColors && item is SeriesPolar.Sector)
                                    seriesTitleColor = (item as SeriesPolar.Sector).m_title.m_color;
                                // Paletted drawing is used only for a PointLineSeriesPolar whose
                                // color style is not LineStyle and whose palette exists with
                                // OQ.Count above 0. Area series and sectors always take the BUC
                                // path.
                                bool palettedColoring = series_ttv_polar != null && series_ttv_polar.m_ColorStyle != PolarColorStyle.LineStyle && series_ttv_polar.m_palette != null && series_ttv_polar.m_palette.OQ.Count > 0;
                                int iTextX;
                                int iTextY;
                                int iCheckBoxX;
                                int iCheckBoxY;
                                int iIconX;
                                int iIconY;
                                int intIconAreaWidth;
                                int intIconAreaHeight;
                                // OMC computes the text, checkbox and icon positions and the icon
                                // area size for this cell. It may also update layout.KB through
                                // the ref argument.
                                OMC(
                                    legendBox,
                                    layout.A,
                                    layout.C,
                                    iIconSpace,
                                    hScrollValue,
                                    vScrollValue,
                                    i,
                                    ii,
                                    layout.K,
                                    layout.M,
                                    layout.O,
                                    layout.OC,
                                    false,
                                    out iTextX,
                                    out iTextY,
                                    out iCheckBoxX,
                                    out iCheckBoxY,
                                    out iIconX,
                                    out iIconY,
                                    out intIconAreaWidth,
                                    out intIconAreaHeight,
                                    ref layout.KB);
                                // Paletted series are drawn by RMC with the fill style forced to
                                // PalettedByValue. BUC is not called for them, so their entry is
                                // drawn only by RMC.
                                if (palettedColoring)
                                {
                                    RMC(
                                        intIconAreaWidth,
                                        intIconAreaHeight,
                                        iCheckBoxX,
                                        iCheckBoxY,
                                        series_ttv_polar,
                                        layout.HB,
                                        series_ttv_polar.m_bVisible,
                                        series_ttv_polar.m_bShowInLegendBox,
                                        0,
                                        Color.Transparent,
                                        SurfaceFillStyle.PalettedByValue,
                                        series_ttv_polar.m_title,
                                        series_ttv_polar.m_palette,
                                        series_ttv_polar.m_strUnitsText,
                                        4,
                                        layout.P,
                                        ref layout.KB,
                                        ref layout.LB,
                                        ref layout.MB,
                                        listItems,
                                        listBatchItems,
                                        legendBox);
                                }
                                else
                                {
                                    BUC(
                                        m_viewPolar.m_legendBox,
                                        listSeriesReferences[seriesIndex],
                                        listItems[items_to_layout].A,
                                        seriesTitleColor,
                                        layout.HB,
                                        iCheckBoxX,
                                        iCheckBoxY,
                                        legendBox.RQ,
                                        iIconX,
                                        iIconY,
                                        legendBox.SQ,
                                        legendBox.TQ,
                                        iTextX,
                                        iTextY,
                                        legendBox.m_bShowCheckboxes,
                                        ref listBatchItems);
                                }
                            }
                            if (useItem)
                                seriesIndex++;
                            items_to_layout++;
                        }
                    }
                    //Draw Legend box batched items
                    RectangleF clipRect;
                    // All batched legend text is drawn in one call, clipped to the rectangle from
                    // FZC. When that rectangle has no positive width or height, no text is drawn.
                    // The renderer's previous clip is restored right after the call.
                    clipRect = FZC(legendBox, false);
                    if (clipRect.Height > 0 && clipRect.Width > 0)
                    {
                        RectangleF previousClip = m_rd.GetClipRect();
                        m_rd.SetClipRect(clipRect);
                        m_rd.DrawRotatedStringBatch(listBatchItems, false);
                        m_rd.SetClipRect(previousClip);
                    }
                }
                else if (legendBox.m_layout == LegendBoxLayout.Vertical
                    || legendBox.m_layout == LegendBoxLayout.VerticalColumnSpan)
                {
                    // Same scroll offset rule as in the horizontal branch: a missing bar counts as
                    // 0.
                    int hScrollValue = legendBox.m_horizontalScrollBar != null ? (int)legendBox.m_horizontalScrollBar.Value : 0;
                    int vScrollValue = legendBox.m_verticalScrollBar != null ? (int)legendBox.m_verticalScrollBar.Value : 0;
                    List<BatchTextDrawItem> listBatchItems = new List<BatchTextDrawItem>();
                    // Vertical layouts fill columns first: the outer index runs to layout.L and
                    // the inner to layout.J.
                    for (int i = 0; i < layout.L; i++)
                    {
                        for (int ii = 0; ii < layout.J; ii++)
                        {
                            if (items_to_layout >= listItems.Count)
                                break;
                            bool useItem = false;
                            if (listItems[items_to_layout].F)
                            {
                                BNC(
                                    legendBox,
                                    layout.A,
                                    layout.C,
                                    i,
                                    ii,
                                    layout.M,
                                    layout.K,
                                    hScrollValue,
                                    vScrollValue,
                                    iIconSpace,
                                    layout.GB,
                                    legendBox.m_colorCategory,
                                    listItems,
                                    items_to_layout,
                                    out useItem,
                                    listBatchItems);
                            }
                            else
                            {
                                //Series name
                                useItem = true;
                                Color seriesTitleColor = legendBox.m_colorSeriesTitle;
                                object item = listSeriesReferences[seriesIndex];
                                SeriesPolar.PointLineSeriesPolar series_ttv_polar = item as SeriesPolar.PointLineSeriesPolar;
                                if (legendBox.m_bUseSeriesTitlesColors && item is SeriesPolar.SeriesBasePolar)
                                    seriesTitleColor = (item as SeriesPolar.SeriesBasePolar).m_title.m_color;
                                else if (legendBox.m_bUseSeriesTitlesColors && item is SeriesPolar.Sector)
                                    seriesTitleColor = (item as SeriesPolar.Sector).m_title.m_color;
                                bool palettedColoring = series_ttv_polar != null && series_ttv_polar.m_ColorStyle != PolarColorStyle.LineStyle && series_ttv_polar.m_palette != null && series_ttv_polar.m_palette.OQ.Count > 0;
                                int iTextX, iTextY;
                                int iCheckBoxX, iCheckBoxY;
                                int iIconX;
                                int iIconY;
                                int intIconAreaWidth;
                                int intIconAreaHeight;
                                // PMC differs from OMC in that it also receives layout.NC. Its
                                // remaining arguments have the same meaning as in the horizontal
                                // branch.
                                PMC(
                                    legendBox,
                                    layout.A,
                                    layout.C,
                                    iIconSpace,
                                    hScrollValue,
                                    vScrollValue,
                                    ii,
                                    i,
                                    layout.K,
                                    layout.M,
                                    layout.O,
                                    layout.OC,
                                    layout.NC,
                                    out iTextX,
                                    out iTextY,
                                    out iCheckBoxX,
                                    out iCheckBoxY,
                                    out iIconX,
                                    out iIconY,
                                    out intIconAreaWidth,
                                    out intIconAreaHeight,
                                    ref layout.KB);
                                // Paletted series in vertical layouts go through QMC, which takes
                                // layout.Q and false in addition to the arguments RMC takes.
                                if (palettedColoring)
                                {
                                    QMC(
                                        intIconAreaWidth,
                                        intIconAreaHeight,
                                        series_ttv_polar,
                                        layout.HB,
                                        layout.Q,
                                        false,
                                        iCheckBoxX,
                                        iCheckBoxY,
                                        series_ttv_polar.m_bVisible,
                                        series_ttv_polar.m_bShowInLegendBox,
                                        0,
                                        Color.Transparent,
                                        SurfaceFillStyle.PalettedByValue,
                                        series_ttv_polar.m_title,
                                        series_ttv_polar.m_palette,
                                        series_ttv_polar.m_strUnitsText,
                                        4,
                                        layout.P,
                                        ref layout.KB,
                                        ref layout.LB,
                                        ref layout.MB,
                                        listItems,
                                        listBatchItems,
                                        legendBox);
                                }
                                else
                                {
                                    BUC(
                                        m_viewPolar.m_legendBox,
                                        listSeriesReferences[seriesIndex],
                                        listItems[items_to_layout].A,
                                        seriesTitleColor,
                                        layout.HB,
                                        iCheckBoxX,
                                        iCheckBoxY,
                                        legendBox.RQ,
                                        iIconX,
                                        iIconY,
                                        legendBox.SQ,
                                        legendBox.TQ,
                                        iTextX,
                                        iTextY,
                                        legendBox.m_bShowCheckboxes,
                                        ref listBatchItems);
                                }
                            }
                            if (useItem)
                                seriesIndex++;
                            items_to_layout++;
                        }
                    }
                    RectangleF clipRect;
                    // The vertical branch draws its batch with the same clip-and-restore sequence
                    // as the horizontal branch.
                    clipRect = FZC(legendBox, false);
                    if (clipRect.Height > 0 && clipRect.Width > 0)
                    {
                        RectangleF previousClip = m_rd.GetClipRect();
                        m_rd.SetClipRect(clipRect);
                        m_rd.DrawRotatedStringBatch(listBatchItems, false);
                        m_rd.SetClipRect(previousClip);
                    }
                }
            }
            // Clearing the clip here runs on every path past the early return at the top of the
            // method.
            m_rd.SetClipRect(RectangleF.Empty);
        }
        /// <summary>
        /// Fills a round view's circular graph area with m_fillGraph. Nothing is drawn when the
        /// fill is missing or NoFill. The fill is drawn over the bounding square of the circle. For
        /// example, center (100, 100) with diameter 80 gives the rectangle (60, 60, 80, 80).
        /// </summary>
        private void ZTC(Views.ViewRound.ViewRoundBase view)
        {
            if (view.m_fillGraph == null || view.m_fillGraph.m_enumStyle == RectFillStyle.NoFill)
                return;
            PointFloat center = view.DrawingCenter;
            float diameter = view.Diameter;
            // MathRoutines.L is given the four corners of the 0..au by 0..at area, the center and
            // the radius. OTC is set up only when L returns false.
            bool clipToCircle = !MathRoutines.L(new PointFloat[]{new PointFloat(0, 0), new PointFloat(au, 0), new PointFloat(au, at), new PointFloat(0, at)}, center, diameter / 2);
            if (clipToCircle)
            {
                // OTC gets the center, the radius and a full 0 to 2π sweep. The matching
                // DisableStencil is called only in the branch that called OTC, so the fill is the
                // only drawing done between the two calls.
                OTC(new PointFloat(center.X, center.Y), diameter / 2, 0, 2 * Math.PI);
            }
            RectangleF rect = new RectangleF(center.X - diameter / 2, center.Y - diameter / 2, diameter, diameter);
            EWC(rect, view.m_fillGraph, false, view.BS);
            if (clipToCircle)
            {
                m_rd.DisableStencil();
            }
        }
        /// <summary>
        /// Draws zoom and pan feedback only while ZoomPanState equals YE.F. VR and WR are filled
        /// only when they are not empty and their fill style is not NoFill. XR and YR are drawn in
        /// every case while that state holds.
        /// </summary>
        private void YTC(Views.ViewRound.ViewRoundBase view)
        {
            if (view.ZoomPanState == Views.View2D.YE.F)
            {
                Views.ViewRound.ZoomPanOptionsRound zoom_pan_options = view.LGC();
                if (view.VR != RectangleF.Empty && zoom_pan_options.m_zoomRectFill.m_enumStyle != RectFillStyle.NoFill)
                    EWC(view.VR, zoom_pan_options.m_zoomRectFill, false, RectangleF.Empty);
                if (view.WR != RectangleF.Empty && zoom_pan_options.m_zoomOutRectFill.m_enumStyle != RectFillStyle.NoFill)
                    EWC(view.WR, zoom_pan_options.m_zoomOutRectFill, false, RectangleF.Empty);
                m_rd.DrawWithDrawData(view.XR);
                m_rd.DrawWithDrawData(view.YR);
            }
        }
        /// <summary>
        /// Draws one legend entry for a round view: an icon per visible part, the title text, and
        /// an optional checkbox. It returns immediately unless SB is a ViewRoundBase. Text is not
        /// drawn here but appended to batchItems for the caller. The drawn rectangles are written
        /// back into the item's XV.C and XV.A.
        /// </summary>
        private void BUC(Views.LegendBoxBase legendBox, object item, String text, Color color, Font font, int checkBoxX, int checkBoxY, int checkBoxSize, int iconX, int iconY, int iconWidth, int iconHeight, int textX, int textY, bool showCheckBox, ref List<BatchTextDrawItem> batchItems)
        {
            Views.ViewRound.ViewRoundBase rndBase = null;
            if (!(SB is Views.ViewRound.ViewRoundBase))
                return;

            rndBase = SB as Views.ViewRound.ViewRoundBase;
            if (rndBase.m_legendBox.m_bShowIcons)
            {
                // If either scroll bar is visible, the cached icon draw data is rebuilt on every
                // call. It is also rebuilt when it is null or when the legend box's CP is set.
                bool horiVertScrollBarExist = false;
                if (legendBox.m_horizontalScrollBar != null && legendBox.m_horizontalScrollBar.m_bVisible)
                    horiVertScrollBarExist = true;
                if (legendBox.m_verticalScrollBar != null && legendBox.m_verticalScrollBar.m_bVisible)
                    horiVertScrollBarExist = true;

                if (item is SeriesRound.SeriesBaseRound)
                {
                    SeriesRound.SeriesBaseRound series_ttv = item as SeriesRound.SeriesBaseRound;

                    //Area Series
                    if (item is SeriesPolar.AreaSeriesPolar)
                    {
                        if (series_ttv.ILB == null || rndBase.m_legendBox.CP || horiVertScrollBarExist)
                        {
                            // The area icon is a rectangle in the series fill color, used for both
                            // color arguments, centred horizontally at iconX + iconWidth / 2. The
                            // result is stored in ILB.
                            m_rd.MakeRectangle(new PointFloat(0.5f, 0.5f), new PointFloat(iconX + iconWidth / 2, iconY), iconWidth, iconHeight, 0, (item as SeriesPolar.AreaSeriesPolar).m_fillColor, (item as SeriesPolar.AreaSeriesPolar).m_fillColor, ref series_ttv.ILB);
                        }

                        // The icon rectangle is centred vertically on iconY using integer
                        // division. For example, iconY 40 and iconHeight 15 give a top of 33. EZC
                        // may shrink this rectangle by ref and reports whether any part is
                        // visible. Drawing is clipped to the result, and the previous clip is
                        // restored.
                        RectangleF Legend_Icon_Rect = new RectangleF(iconX, iconY - iconHeight / 2, iconWidth, iconHeight);
                        bool isVisible = EZC(legendBox, ref Legend_Icon_Rect, false);
                        if (isVisible)
                        {
                            RectangleF clipRect = m_rd.GetClipRect();
                            m_rd.SetClipRect(Legend_Icon_Rect);
                            m_rd.DrawWithDrawData(series_ttv.ILB);
                            m_rd.SetClipRect(clipRect);
                        }
                    }
                    //Line Series
                    if (series_ttv.m_bLineVisible)
                    {
                        if (series_ttv.MDB == null || rndBase.m_legendBox.CP || horiVertScrollBarExist)
                        {
                            // The old line draw data is disposed before the new one is assigned.
                            // The line runs the full icon width at iconY and uses the series line
                            // width, pattern, anti-aliasing and color.
                            DrawData.DisposeAndNull(ref series_ttv.MDB);
                            series_ttv.MDB = m_rd.MakeLegendIconLineDrawData(iconWidth, new PointFloat[]{new PointFloat(iconX, iconY), new PointFloat(iconX + iconWidth, iconY)}, false, series_ttv.m_lineStyle.m_fWidth, series_ttv.m_lineStyle.m_enumPattern, series_ttv.m_lineStyle.m_enumAntiAliasing, series_ttv.m_lineStyle.m_color.ToArgb(), LineJointMitering.Round, true, false);
                        }
                        RectangleF Legend_Icon_Rect = new RectangleF(iconX, iconY - iconHeight / 2, iconWidth, iconHeight);
                        bool isVisible = EZC(legendBox, ref Legend_Icon_Rect, false);
                        if (isVisible)
                        {
                            RectangleF clipRect = m_rd.GetClipRect();
                            m_rd.SetClipRect(Legend_Icon_Rect);
                            m_rd.DrawWithDrawData(series_ttv.MDB);
                            m_rd.SetClipRect(clipRect);
                        }
                    }

                    //Point shapes
                    if (series_ttv.m_bPointsVisible)
                    {
                        if (series_ttv.m_pointStyle.m_enumShape == Shape.Bitmap)
                        {
                            // A bitmap point shape needs a texture. It is created when J is below
                            // 0 or when the renderer reports the texture as disposed.
                            if (series_ttv.m_pointStyle.J < 0 || m_rd.IsTextureDisposed(series_ttv.m_pointStyle.J))
                            {
                                series_ttv.m_pointStyle.J = m_rd.CreateTexture(series_ttv.m_pointStyle.m_bitmapImage, series_ttv.m_pointStyle.m_btBitmapAlphaLevel, false);
                            }
                        }
                        if (series_ttv.QIB == null || rndBase.m_legendBox.CP || horiVertScrollBarExist)
                        {
                            // The point size is replaced by two thirds of the icon size only while
                            // QIB is built, then restored. For example, a 30 by 15 icon gives a 20
                            // by 10 marker, while the series keeps its own size for plot drawing.
                            float point_width = series_ttv.m_pointStyle.m_fWidth;
                            float point_height = series_ttv.m_pointStyle.m_fHeight;
                            series_ttv.m_pointStyle.m_fWidth = 2f * iconWidth / 3f;
                            series_ttv.m_pointStyle.m_fHeight = 2f * iconHeight / 3f;
                            m_rd.MakeShapeListDrawData(ref series_ttv.QIB, new PointFloat[]{new PointFloat(iconX + iconWidth / 2, iconY)}, ExtensionsClass.XC(series_ttv.m_pointStyle), !series_ttv.m_bMouseInteraction, false, null, PointColoringTarget.PointShape);
                            series_ttv.m_pointStyle.m_fWidth = point_width;
                            series_ttv.m_pointStyle.m_fHeight = point_height;
                        }
                        RectangleF Legend_Icon_Rect = new RectangleF(iconX, iconY - iconHeight / 2, iconWidth, iconHeight);
                        bool isVisible = EZC(legendBox, ref Legend_Icon_Rect, false);
                        if (isVisible)
                        {
                            RectangleF clipRect = m_rd.GetClipRect();
                            m_rd.SetClipRect(Legend_Icon_Rect);
                            // Anti-aliasing is on only around the marker draw and is turned back
                            // off right after.
                            m_rd.EnableAntiAlias(true);
                            m_rd.DrawWithDrawData(series_ttv.QIB);
                            m_rd.EnableAntiAlias(false);
                            m_rd.SetClipRect(clipRect);
                        }
                    }
                }
                else if (item is SeriesPolar.Sector) //Sector
                {
                    SeriesPolar.Sector series_ttv = item as SeriesPolar.Sector;
                    //Fill icon
                    if (series_ttv.m_fillLegendIcon == null || rndBase.m_legendBox.CP || horiVertScrollBarExist)
                    {
                        // Any previous fill icon is disposed before it is replaced with the copy
                        // returned by Fill.FJC.
                        if (series_ttv.m_fillLegendIcon != null)
                            series_ttv.m_fillLegendIcon.Dispose();

                        series_ttv.m_fillLegendIcon = Fill.FJC(series_ttv.m_fill, true);
                        // A bitmap fill is stretched so the whole image fits the small icon.
                        if (series_ttv.m_fillLegendIcon.m_enumStyle == RectFillStyle.Bitmap)
                            series_ttv.m_fillLegendIcon.m_bitmapFill.m_enumLayout = BitmapFillLayout.Stretch;

                    }
                    RectangleF Legend_Icon_Rect = new RectangleF(iconX, iconY - iconHeight / 2, iconWidth, iconHeight);
                    bool isVisible = EZC(legendBox, ref Legend_Icon_Rect, false);
                    if (isVisible)
                    {
                        //Fill
                        EWC(new Rectangle(iconX + 3, (int)Legend_Icon_Rect.Y, iconWidth - 6, iconHeight), series_ttv.m_fillLegendIcon, true, Legend_Icon_Rect);
                    }
                }
            }

            if (item is SeriesRound.SeriesBaseRound)
            {
                SeriesRound.SeriesBaseRound series_ttv = item as SeriesRound.SeriesBaseRound;
                // Because && binds tighter than ||, the highlight color is used when the mouse is
                // idle over the item with title highlighting enabled, or when the item reports
                // itself as highlighted.
                if (series_ttv.LO == MouseItemBase.ObjectMouseState.IdleMouseOver
                    && legendBox.m_bHighlightSeriesWhenMouseOverTitle
                    || series_ttv.IsHighlighted())
                {
                    color = legendBox.m_colorHighlightSeriesTitle;
                }
            }
            else if (item is SeriesPolar.Sector)
            {
                SeriesPolar.Sector series_ttv = item as SeriesPolar.Sector;
                if (series_ttv.LO == MouseItemBase.ObjectMouseState.IdleMouseOver
                    && legendBox.m_bHighlightSeriesWhenMouseOverTitle
                    || series_ttv.IsHighlighted())
                {
                    color = legendBox.m_colorHighlightSeriesTitle;
                }
            }

            // BG measures the text. When EZC narrows the visible rectangle below the measured
            // width, CZC may rewrite the text and textRect so the text fits.
            Rectangle size = BG(text, font);
            RectangleF textRect = new RectangleF(textX, textY, size.Width, size.Height);
            bool isTextVisible = EZC(legendBox, ref textRect, false);
            if (isTextVisible)
            {
                if (textRect.Width < size.Width)
                {
                    CZC(ref text, font, BG, ref textRect, textX);
                }
                if (item is SeriesRound.SeriesBaseRound)
                {
                    (item as SeriesRound.SeriesBaseRound).XV.C = new Rectangle((int)textRect.X, (int)textRect.Y, (int)textRect.Width, (int)textRect.Height);
                }
                else if (item is SeriesPolar.Sector)
                {
                    (item as SeriesPolar.Sector).XV.C = new Rectangle((int)textRect.X, (int)textRect.Y, (int)textRect.Width, (int)textRect.Height);
                }
                // The item is queued with Far alignment on both axes, angle 0, and the possibly
                // shortened text and rectangle.
                batchItems.Add(new BatchTextDrawItem(legendBox, null, text, new PointFloat(textX, textY), font, color, Alignment.Far, Alignment.Far, 0, ref textRect));
            }
            else
            {
                // Hidden text stores an empty rectangle, so XV.C never keeps a stale position.
                if (item is SeriesRound.SeriesBaseRound)
                {
                    (item as SeriesRound.SeriesBaseRound).XV.C = Rectangle.Empty;
                }
                else if (item is SeriesPolar.Sector)
                {
                    (item as SeriesPolar.Sector).XV.C = Rectangle.Empty;
                }
            }

            //Checkbox
            if (showCheckBox)
            {
                // The checkbox shows the item's m_bVisible state. XV.A records the full checkbox
                // square even when EZC reports it as scrolled out of view.
                bool bVisible = false;
                if (item is SeriesRound.SeriesBaseRound)
                {
                    bVisible = (item as SeriesRound.SeriesBaseRound).m_bVisible;
                    (item as SeriesRound.SeriesBaseRound).XV.A = new Rectangle(checkBoxX, checkBoxY, checkBoxSize, checkBoxSize);
                }
                else if (item is SeriesPolar.Sector)
                {
                    bVisible = (item as SeriesPolar.Sector).m_bVisible;
                    (item as SeriesPolar.Sector).XV.A = new Rectangle(checkBoxX, checkBoxY, checkBoxSize, checkBoxSize);
                }
                RectangleF Legend_Check_Box_Rect = new RectangleF(checkBoxX, checkBoxY, checkBoxSize, checkBoxSize);
                bool isVisible = EZC(legendBox, ref Legend_Check_Box_Rect, false);
                if (isVisible)
                {
                    RectangleF clipRect = m_rd.GetClipRect();
                    m_rd.SetClipRect(Legend_Check_Box_Rect);
                    // The checkbox is drawn clipped to its visible part, with QQ passed next to
                    // the checked state. The previous clip is restored after it.
                    m_rd.DrawCheckBox(checkBoxX, checkBoxY, checkBoxSize, legendBox.QQ, bVisible, rndBase.m_legendBox.m_colorCheckBox, rndBase.m_legendBox.m_colorCheckMark);
                    m_rd.SetClipRect(clipRect);
                }
            }
        }
        /// <summary>
        /// Draws a round series title at the series' JLB position, shifted by the title's pixel
        /// offset. When CP is set, the position comes from axis.DIC instead.
        /// </summary>
        private void CUC(Axes.AxisRoundBase axis, SeriesRound.SeriesBaseRound series)
        {
            PointFloat position = series.JLB;
            if (series.JLB != series.JLB)
                return;

            Titles.RoundSeriesTitle title = series.m_title;
            Views.ViewRound.ViewRoundBase viewBase = axis.m_ViewBase;
            List<BatchTextDrawItem> batchItems = new List<BatchTextDrawItem>();

            // The measured title rectangle ICB is cached. It is measured only when empty, so a
            // changed text or font keeps the old size until ICB is reset.
            if (title.ICB == RectangleF.Empty)
            {
                title.ICB = BG(title.m_strTitleText, title.m_font);
            }

            PointFloat orig_position = new PointFloat(position.X + title.m_pointOffset.m_iX, position.Y + title.m_pointOffset.m_iY);
            Alignment horizAlignment = Alignment.Center, vertAlignment = Alignment.Center;

            if (title.CP)
            {
                orig_position = axis.DIC(title);
            }
            BatchTextDrawItem itemTitle = new BatchTextDrawItem(title, title, title.m_strTitleText, orig_position, title.m_font, title.m_color, horizAlignment, vertAlignment, title.m_dAngle, ref title.ICB);
            // The highlight color from JWC replaces the title color only when FS.Item is this
            // title and mouse highlighting is not None.
            if (viewBase.FS.Item == title && title.m_mouseHighlight != MouseOverHighlight.None)
            {
                itemTitle.m_color = JWC(title);
            }

            // Shadow items are queued ahead of the title item in the batch.
            batchItems.AddRange(title.m_shadow.HFD(itemTitle));
            batchItems.Add(itemTitle);

            // The fill and border rectangle is the cached ICB size centred on the point LQC
            // returns. m_rectDraw stores it with each edge truncated to int.
            PointFloat titleCenter = LQC(itemTitle, BG);
            RectangleF titleRect = new RectangleF(titleCenter.X - title.ICB.Width / 2, titleCenter.Y - title.ICB.Height / 2, title.ICB.Width, title.ICB.Height);
            title.m_rectDraw = new Rectangle((int)(titleRect.Left), (int)(titleRect.Top), (int)titleRect.Width, (int)titleRect.Height);

            // The title's fill and border are drawn before the batched text so the text sits on
            // top. The same batch items are also appended to the view's KV list.
            FWC(titleRect, new PointFloat(0.5f, 0.5f), title.m_fill, false, RectangleF.Empty, title.m_dAngle, title.m_border.m_style, title.m_border.m_fWidth, title.m_border.m_color1, title.m_border.m_color2, false);
            viewBase.KV.AddRange(batchItems);
            m_rd.DrawRotatedStringBatch(batchItems, false);
        }
        /// <summary>
        /// Builds the batch item for a round axis title without drawing it. The title and its
        /// shadow items are appended to batchItems, and the title item is also returned. The point
        /// is placed along +X from center, then passed with the center and angle to RJE, which
        /// updates it by ref.
        /// </summary>
        private BatchTextDrawItem AUC(Views.ViewRound.ViewRoundBase view, Axes.AxisRoundBase axis, Titles.RoundAxisTitle title, PointFloat center, double diameter, double angleRad, double positionPercent, ref List<BatchTextDrawItem> batchItems)
        {
            Alignment horizAlignment = Alignment.Center, vertAlignment = Alignment.Center;
            float x = center.X, y = center.Y;
            int dist = 0;
            int radial = 0;

            // Top moves the title up by m_iDistanceFromAxis pixels and Bottom moves it down. Any
            // other vertical alignment leaves y at the center.
            switch (title.m_enumVertAlign)
            {
                case AlignmentVertical.Top:
                    y -= dist + title.m_iDistanceFromAxis;
                    break;
                case AlignmentVertical.Bottom:
                    y += dist + title.m_iDistanceFromAxis;
                    break;
            }
            // positionPercent is a percentage of the radius. For example, diameter 400 and
            // positionPercent 50 give 400 × 50 / 200 = 100 pixels.
            int radial_axis_offset = (int)(positionPercent * diameter / 200);

            // The radial offset percentage applies to the radius length left beyond the axis
            // position, using integer division, and the pixel offset is then added. Continuing the
            // example, 200 - 100 leaves 100. A 30 percent offset plus 5 pixels gives 30 × 100 /
            // 100 + 5 = 35.
            int maxOnAxisOffset = (int)(diameter / 2 - radial_axis_offset);
            //Distance from axis value
            radial = (title.m_iRadialOffsetPercentage * maxOnAxisOffset) / 100 + title.m_iRadialOffsetPixels;
            //Add radial offset
            x += radial_axis_offset + radial;
            double angle = angleRad;
            PointFloat rot_cen = new PointFloat(x, y);
            Axes.AxisRoundBase.RJE(center, ref rot_cen, angle);
            angle = MathRoutines.RadiansAsDegrees(angle);
            // On a reversed axis the title's own angle is subtracted instead of added.
            if (axis.m_bReversed)
                angle = angle - title.m_dAngle;
            else
                angle = angle + title.m_dAngle;

            // Adding 1800, which is five full turns, makes negative angles down to -1800 positive
            // before the modulo. For example, -30 becomes 1770 % 360 = 330.
            angle = (angle + 1800) % 360;
            // Angles strictly between 90 and 270 would read upside down, so they are turned by
            // 180. For example, 120 becomes 300. Exactly 90 and 270 are left unchanged.
            if (angle > 90 && angle < 270)
            {
                //Flip title upside down
                angle = (angle + 180) % 360;
            }
            // The rotated position is truncated to whole pixels before the item is built. When CP
            // is set, the position from axis.DIC replaces it.
            x = (int)(rot_cen.X);
            y = (int)(rot_cen.Y);
            PointFloat orig_position = new PointFloat(x, y);
            if (title.CP)
            {
                orig_position = axis.DIC(title);
            }
            // Both alignments are Center, so passing vertAlignment before horizAlignment places
            // the text the same as passing them the other way round.
            BatchTextDrawItem itemTitle = new BatchTextDrawItem(title, title, title.m_strTitleText, orig_position, title.m_font, title.m_color, vertAlignment, horizAlignment, angle, ref title.ICB);
            if (view.FS.Item == title && title.m_mouseHighlight != MouseOverHighlight.None)
            {
                itemTitle.m_color = JWC(title);
            }
            // The title's shadow items go into batchItems before the title item, matching the
            // order used for series titles.
            batchItems.AddRange(title.m_shadow.HFD(itemTitle));
            batchItems.Add(itemTitle);
            return itemTitle;
        }
	#endregion
    }
}
