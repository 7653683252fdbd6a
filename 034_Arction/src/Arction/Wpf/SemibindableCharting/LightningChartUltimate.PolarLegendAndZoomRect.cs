/*
 * Draws three kinds of chart content: the polar view's legend box, the zoom rectangles and
 * circular background fill of round views, and the batched text item for a round-axis title.
 * RenderLegendBoxPolar draws the legend background first. It then builds two parallel lists:
 * display items, which include headers, and the series or sector objects behind the non-header
 * items. Finally it walks a row/column grid whose sizes arrive precomputed in MeasureWithPointF.
 * All legend text is gathered into one batch and drawn once, clipped to the legend box limits.
 * RenderAxisTitleShared pushes the title outward along the axis ring and rotates it around the
 * given point. It then normalizes the angle and appends shadow items and the title item to the
 * caller's batch list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.SeriesPolar;
using Arction.Wpf.SemibindableCharting.Titles;
using Arction.Wpf.SemibindableCharting.Views.View2D;
using Arction.Wpf.SemibindableCharting.Views.ViewPolar;
using Arction.Wpf.SemibindableCharting.Views.ViewRound;

namespace Arction.Wpf.SemibindableCharting
{
    public sealed partial class LightningChartUltimate
    {
        #region View polar
        /// <summary>
        /// itmList and itmObjList are not index-aligned, because headers have text but no object.
        /// The cell index i therefore walks itmList, while iSeries walks itmObjList. iSeries
        /// advances only when bAdvanceSeries is set. It is set for every entry, and
        /// DrawLegendBoxHeaderText decides it for headers.
        /// </summary>
        private void RenderLegendBoxPolar(MeasureWithPointF renderArgs)
        {
            // Without a render device, or without a visible legend box, nothing is drawn, and the
            // clip reset at the end is skipped too.
            if (m_rd == null || m_viewPolar.m_legendBox == null || !m_viewPolar.m_legendBox.m_bVisible)
                return;

            // Anti-aliasing is switched off for all legend drawing that follows and is not turned
            // back on in this method.
            m_rd.EnableAntiAlias(false);

            LegendBoxPolar legendBox = m_viewPolar.m_legendBox as LegendBoxPolar;
            // The pixel width is recomputed from the unscaled value on every render, so it follows
            // the current XU. For example, 100 unscaled with XU 1.5 gives 150.
            legendBox.m_iFixedTextWidthInPixels = (int)(legendBox.m_iFixedTextWidthInPixelsUnscaled * XU);

            // Materials are created lazily, and only when either of the two is missing.
            if (legendBox.m_material_pointFillGradient == null || legendBox.m_material_pointFillLinFill == null)
                legendBox.SetMaterials(m_viewPolar);

            // This fixed 5-pixel margin is passed to the background, header and per-cell layout
            // calls alike.
            int iMargin = 5;
            List<SeriesBasePolar> seriesList = m_viewPolar.GetSeriesList();
            // The background is drawn before any item, so icons and text end up on top of it.
            RenderLegendBox(legendBox, renderArgs.graphics, renderArgs.format, renderArgs.font, renderArgs.textBrush,
                iMargin, false);

            // With no series and no sectors, only the background drawn above remains.
            if (seriesList.Count > 0 || (m_viewPolar.m_listSectors != null && m_viewPolar.m_listSectors.Count > 0))
            {
                List<SectionItem> itmList;
                List<object> itmObjList;

                itmList = new List<SectionItem>();
                itmObjList = new List<object>();

                // SeriesType order is area series, then line series, then sectors. Optional
                // category header texts sit between the groups, as set by the renderArgs flags.
                // The bCat2PostSpace header comes before the sectors.
                if (legendBox.m_enumCategorization == PolarLegendBoxCategorization.SeriesType)
                {
                    if (renderArgs.bCat1PreSpace)
                        itmList.Add(new SectionItem(legendBox.m_string1PreSpace, RectangleF.Empty, true));

                    foreach (AreaSeriesPolar series in m_viewPolar.m_listAreaSeriesPolar)
                    {
                        // A series hidden from the legend adds neither a cell nor an object, which
                        // keeps the two lists in step.
                        if (series.m_bShowInLegendBox == false)
                            continue;

                        itmList.Add(new SectionItem(series.m_title.m_strTitleText, RectangleF.Empty, false));
                        itmObjList.Add(series);
                    }

                    if (renderArgs.bCat2PreSpace)
                        itmList.Add(new SectionItem(legendBox.m_string2PreSpace, RectangleF.Empty, true));

                    foreach (PointLineSeriesPolar series in m_viewPolar.m_listPolarLineSeries)
                    {
                        if (series.m_bShowInLegendBox == false)
                            continue;

                        itmList.Add(new SectionItem(series.m_title.m_strTitleText, RectangleF.Empty, false));
                        itmObjList.Add(series);
                    }

                    if (renderArgs.bCat2PostSpace)
                        itmList.Add(new SectionItem(legendBox.m_string2PostSpace, RectangleF.Empty, true));

                    // A null sector list is swapped for an empty one, so the loop simply runs zero
                    // times.
                    IList<Sector> l_listSectors = m_viewPolar.m_listSectors ?? EmptyArray<Sector>.Instance;
                    foreach (Sector sector in l_listSectors)
                    {
                        if (sector.m_bShowInLegendBox == false)
                            continue;

                        itmList.Add(new SectionItem(sector.m_title.m_strTitleText, RectangleF.Empty, false));
                        itmObjList.Add(sector);
                    }
                }
                else if (legendBox.m_enumCategorization == PolarLegendBoxCategorization.Axes)
                {
                    foreach (AxisPolar axis in m_viewPolar.m_listAxesPolar)
                    {
                        itmList.Add(new SectionItem(axis.m_title.m_strTitleText, RectangleF.Empty, true));

                        //Series
                        List<SeriesBasePolar> l_list = m_viewPolar.GetSeriesListAttachedToAxis(axis);
                        foreach (SeriesBasePolar series in l_list)
                        {
                            if (series.m_bShowInLegendBox == false)
                                continue;

                            itmList.Add(new SectionItem(series.m_title.m_strTitleText, RectangleF.Empty, false));
                            itmObjList.Add(series);
                        }

                        //Sectors
                        IList<Sector> l_listSectors = m_viewPolar.m_listSectors ?? EmptyArray<Sector>.Instance;
                        foreach (Sector sector in l_listSectors)
                        {
                            // Sectors in this branch are chosen only by the axis they are attached
                            // to; their m_bShowInLegendBox flag is not consulted here. Casting
                            // both sides to object makes == a reference comparison, so overloaded
                            // equality is bypassed.
                            if ((object)sector.m_axisAngleAttachedTo != (object)axis)
                                continue;

                            itmList.Add(new SectionItem(sector.m_title.m_strTitleText, RectangleF.Empty, false));
                            itmObjList.Add(sector);
                        }
                    }
                }
                else
                {
                    // Any other categorization gives a flat, header-free list: series in
                    // GetSeriesList order, then sectors.
                    foreach (SeriesBasePolar series in seriesList)
                    {
                        if (series.m_bShowInLegendBox == false)
                            continue;

                        itmList.Add(new SectionItem(series.m_title.m_strTitleText, RectangleF.Empty, false));
                        itmObjList.Add(series);
                    }

                    IList<Sector> l_listSectors = m_viewPolar.m_listSectors ?? EmptyArray<Sector>.Instance;
                    foreach (Sector sector in l_listSectors)
                    {
                        if (sector.m_bShowInLegendBox == false)
                            continue;

                        itmList.Add(new SectionItem(sector.m_title.m_strTitleText, RectangleF.Empty, false));
                        itmObjList.Add(sector);
                    }
                }

                //Draw legend box
                int iSeries = 0;
                // i indexes cells in itmList, while iSeries indexes objects in itmObjList.
                int i = 0;
                // Horizontal layouts fill rows first. With 2 columns and 5 items, row 0 holds
                // items 0 and 1, row 1 holds 2 and 3, and row 2 holds 4.
                if (legendBox.m_layout == LegendBoxLayout.Horizontal || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
                {
                    // Scroll offsets are truncated to whole pixels and are 0 when no scroll bar
                    // exists.
                    int iHorizontalScrollBar = legendBox.m_horizontalScrollBar != null ? (int)legendBox.m_horizontalScrollBar.Value : 0;
                    int iVerticalScrollBar = legendBox.m_verticalScrollBar != null ? (int)legendBox.m_verticalScrollBar.Value : 0;

                    // Text is collected here rather than drawn per cell, so the whole batch can be
                    // drawn once under a single clip.
                    List<BatchTextDrawItem> l_textDrawItems = new List<BatchTextDrawItem>();

                    for (int iRow = 0; iRow < renderArgs.iRowCount; iRow++)
                    {
                        for (int iColumn = 0; iColumn < renderArgs.iColumnCount; iColumn++)
                        {
                            // This break leaves only the column loop; every later row then breaks
                            // at once as well.
                            if (i >= itmList.Count)
                                break;

                            bool bAdvanceSeries;

                            //HEADER
                            if (itmList[i].m_bHeader)
                            {
                                DrawLegendBoxHeaderText(legendBox,
                                    renderArgs.graphics, renderArgs.format,
                                    iColumn, iRow,
                                    renderArgs.iScaledColumnWidth,
                                    renderArgs.iScaledRowHeight,
                                    iHorizontalScrollBar, iVerticalScrollBar, iMargin, renderArgs.fCategoryVerticalPadding,
                                    legendBox.m_colorCategory,
                                    itmList,
                                    i,
                                    out bAdvanceSeries,
                                    l_textDrawItems);
                            }
                            //VALUE
                            else
                            {
                                bAdvanceSeries = true;

                                //Text color
                                Color colorText = legendBox.m_colorSeriesTitle;
                                // The lookup is valid because every non-header item added exactly
                                // one object, in the same order as its text.
                                var l_objAtIndex = itmObjList[iSeries];
                                PointLineSeriesPolar l_series = l_objAtIndex as PointLineSeriesPolar;
                                if (legendBox.m_bUseSeriesTitlesColors)
                                {
                                    if (l_objAtIndex is SeriesBasePolar)
                                        colorText = ((SeriesBasePolar)l_objAtIndex).m_title.m_color;
                                    else if (l_objAtIndex is Sector)
                                        colorText = ((Sector)l_objAtIndex).m_title.m_color;
                                }

                                //True if series is a line series colored by a palette with steps
                                bool bPaletted = l_series != null && l_series.m_ColorStyle != PolarSeriesColorStyle.Uniform
                                                    && l_series.m_palette != null && 0 < l_series.m_palette.m_steps.Count;

                                //Calculate scaled values
                                int iPointX, iPointY, iTextWidth, iIconWidth, iMaxTextExtraY,
                                    iMaxIconSpaceExtraY, iIconPointX, iIconPointY;
                                // The horizontal path always passes false in the position where
                                // the vertical path passes renderArgs.bColumnSpan.
                                CalculateLegendBoxScaledValues(
                                    legendBox, renderArgs.graphics, renderArgs.format,
                                    iMargin, iHorizontalScrollBar, iVerticalScrollBar,
                                    iRow, iColumn,
                                    renderArgs.iScaledRowHeight, renderArgs.iScaledColumnWidth,
                                    renderArgs.legendBoxOffsetX, renderArgs.legendBoxOffsetY, false,
                                    out iPointX, out iPointY, out iTextWidth,
                                    out iIconWidth, out iMaxTextExtraY, out iMaxIconSpaceExtraY,
                                    out iIconPointX, out iIconPointY,
                                    ref renderArgs.iOldLegendBoxItemMargin);

                                if (bPaletted)
                                {
                                    //Draw palette icon
                                    double d2DColorScaleBrightnessPow = 0d;
                                    // The brightness power of 0 and the icon thickness of 4 are
                                    // fixed for polar paletted icons.
                                    int thickness = 4;

                                    DrawPalettedLegendIcon(iIconPointX, iIconPointY, iTextWidth, iIconWidth, l_series,
                                        renderArgs.mainGraphicsContext2D, l_series.m_bVisible, l_series.m_bShowInLegendBox,
                                        d2DColorScaleBrightnessPow, Color.Transparent,
                                        SurfaceFillStyle.PalettedByValue,
                                        l_series.m_title, l_series.m_palette, l_series.m_strUnitsText, thickness,
                                        renderArgs.iFontPixelHeight, ref renderArgs.iOldLegendBoxItemMargin,
                                        ref renderArgs.heatmapMaterial, ref renderArgs.unitsTextureCache, itmList,
                                        l_textDrawItems, legendBox);
                                }
                                else
                                {
                                    //Regular icon
                                    DrawLegendItem(m_viewPolar.m_legendBox, itmObjList[iSeries], itmList[i].m_itemText, colorText, renderArgs.mainGraphicsContext2D,
                                        iTextWidth, iIconWidth, legendBox.m_iFixedTextWidthInPixels, iMaxTextExtraY,
                                        iMaxIconSpaceExtraY, legendBox.m_iLegendBoxTextIconSpaceMargin,
                                        legendBox.m_iLegendBoxTextClmSpaceMargin, iPointX, iPointY,
                                        legendBox.m_bShowCheckboxes, ref l_textDrawItems);
                                }
                            }

                            // Skipping this for headers keeps iSeries pointing at the next series
                            // or sector.
                            if (bAdvanceSeries)
                                iSeries++;

                            i++;
                        }
                    }
                    // Clipping to the legend limits hides text that has scrolled outside the box.
                    // The batch is skipped when the limits have zero width or height, and the
                    // previous clip is restored afterwards.
                    RectangleF legendBoxLimits = GetLegendBoxLimits(legendBox, false);
                    if (legendBoxLimits.Height > 0f && legendBoxLimits.Width > 0f)
                    {
                        RectangleF oldClipRect = m_rd.GetClipRect();
                        m_rd.SetClipRect(legendBoxLimits);
                        m_rd.DrawRotatedStringBatch(l_textDrawItems, false);
                        m_rd.SetClipRect(oldClipRect);
                    }
                }
                else if (legendBox.m_layout == LegendBoxLayout.Vertical || legendBox.m_layout == LegendBoxLayout.VerticalColumnSpan)
                {
                    int iHorizontalScrollBar = legendBox.m_horizontalScrollBar != null ? (int)legendBox.m_horizontalScrollBar.Value : 0;
                    int iVerticalScrollBar = legendBox.m_verticalScrollBar != null ? (int)legendBox.m_verticalScrollBar.Value : 0;
                    List<BatchTextDrawItem> l_textDrawItems = new List<BatchTextDrawItem>();

                    for (int iColumn = 0; iColumn < renderArgs.iColumnCount; iColumn++)
                    {
                        for (int iRow = 0; iRow < renderArgs.iRowCount; iRow++)
                        {
                            if (i >= itmList.Count)
                                break;

                            // Both branches assign bAdvanceSeries, so this initial false is never
                            // what gets read.
                            bool bAdvanceSeries = false;
                            //HEADER
                            if (itmList[i].m_bHeader)
                            {
                                DrawLegendBoxHeaderText(legendBox,
                                    renderArgs.graphics, renderArgs.format, iColumn, iRow, renderArgs.iScaledColumnWidth,
                                    renderArgs.iScaledRowHeight, iHorizontalScrollBar, iVerticalScrollBar,
                                    iMargin, renderArgs.fCategoryVerticalPadding, legendBox.m_colorCategory, itmList,
                                    i, out bAdvanceSeries, l_textDrawItems);
                            }
                            //VALUE
                            else
                            {
                                bAdvanceSeries = true;

                                //Text color
                                Color colorText = legendBox.m_colorSeriesTitle;
                                var l_objAtIndex = itmObjList[iSeries];
                                PointLineSeriesPolar l_series = l_objAtIndex as PointLineSeriesPolar;
                                if (legendBox.m_bUseSeriesTitlesColors)
                                {
                                    if (l_objAtIndex is SeriesBasePolar)
                                        colorText = ((SeriesBasePolar)l_objAtIndex).m_title.m_color;
                                    else if (l_objAtIndex is Sector)
                                        colorText = ((Sector)l_objAtIndex).m_title.m_color;
                                }

                                //True if series is a line series colored by a palette with steps
                                bool bPaletted = l_series != null && l_series.m_ColorStyle != PolarSeriesColorStyle.Uniform
                                    && l_series.m_palette != null && 0 < l_series.m_palette.m_steps.Count;

                                //Calculate scaled values
                                int iPointX, iPointY, iTextWidth, iIconWidth, iMaxTextExtraY,
                                    iMaxIconSpaceExtraY, iIconPointX, iIconPointY;
                                // The vertical layout calculation also receives
                                // renderArgs.bColumnSpan for column-spanning layouts.
                                CalculateLegendBoxScaledValuesVertical(
                                    legendBox, renderArgs.graphics, renderArgs.format,
                                    iMargin, iHorizontalScrollBar, iVerticalScrollBar,
                                    iRow, iColumn,
                                    renderArgs.iScaledRowHeight, renderArgs.iScaledColumnWidth,
                                    renderArgs.legendBoxOffsetX, renderArgs.legendBoxOffsetY, renderArgs.bColumnSpan,
                                    out iPointX, out iPointY, out iTextWidth,
                                    out iIconWidth, out iMaxTextExtraY, out iMaxIconSpaceExtraY,
                                    out iIconPointX, out iIconPointY,
                                    ref renderArgs.iOldLegendBoxItemMargin);

                                if (bPaletted)
                                {
                                    //Draw palette icon
                                    double d2DColorScaleBrightnessPow = 0d;
                                    int thickness = 4;

                                    // The vertical palette icon call additionally takes
                                    // renderArgs.unitsFormat and a false flag, with its other
                                    // arguments in a different order from the horizontal call.
                                    DrawPalettedLegendIconVertical(
                                        iIconPointX, iIconPointY, l_series, renderArgs.mainGraphicsContext2D, renderArgs.unitsFormat, false,
                                        iTextWidth, iIconWidth, l_series.m_bVisible, l_series.m_bShowInLegendBox,
                                        d2DColorScaleBrightnessPow, Color.Transparent,
                                        SurfaceFillStyle.PalettedByValue,
                                        l_series.m_title, l_series.m_palette, l_series.m_strUnitsText, thickness,
                                        renderArgs.iFontPixelHeight, ref renderArgs.iOldLegendBoxItemMargin,
                                        ref renderArgs.heatmapMaterial, ref renderArgs.unitsTextureCache, itmList,
                                        l_textDrawItems, legendBox);
                                }
                                else
                                {
                                    //Regular icon
                                    DrawLegendItem(m_viewPolar.m_legendBox, itmObjList[iSeries], itmList[i].m_itemText, colorText, renderArgs.mainGraphicsContext2D,
                                        iTextWidth, iIconWidth, legendBox.m_iFixedTextWidthInPixels, iMaxTextExtraY,
                                        iMaxIconSpaceExtraY, legendBox.m_iLegendBoxTextIconSpaceMargin,
                                        legendBox.m_iLegendBoxTextClmSpaceMargin, iPointX, iPointY,
                                        legendBox.m_bShowCheckboxes, ref l_textDrawItems);
                                }
                            }

                            if (bAdvanceSeries)
                                iSeries++;

                            i++;
                        }
                    }
                    RectangleF legendBoxLimits = GetLegendBoxLimits(legendBox, false);
                    if (legendBoxLimits.Height > 0f && legendBoxLimits.Width > 0f)
                    {
                        RectangleF oldClipRect = m_rd.GetClipRect();
                        m_rd.SetClipRect(legendBoxLimits);
                        m_rd.DrawRotatedStringBatch(l_textDrawItems, false);
                        m_rd.SetClipRect(oldClipRect);
                    }
                }
            }

            // The clip rectangle is cleared on every path past the early return, including when no
            // items were built.
            m_rd.SetClipRect(RectangleF.Empty);
        }
        #endregion
        #region ViewRound
        /// <summary>
        /// Works only while the view is in Zoom mode. The zoom and zoom-out rectangles are filled
        /// when set and when their fill style is not None. Then the prepared solid and dashed line
        /// data are drawn, so the outlines lie over the fills.
        /// </summary>
        private void DrawZoomRect(ViewRoundBase viewRound)
        {
            if (viewRound.ZoomPanState == ZoomPanMode.Zoom)
            {
                ZoomPanOptionsRound l_zoomPanOptions = viewRound.GetActiveZoomOptions();
                // RectangleF.Empty marks an unset rectangle, so an all-zero rectangle is treated
                // as absent.
                if (viewRound.m_rectZoom != RectangleF.Empty)
                {
                    if (l_zoomPanOptions.m_zoomRectFill.m_enumStyle != GraphicsFillStyle.None)
                    {
                        DrawZoomRectRegion(viewRound.m_rectZoom, l_zoomPanOptions.m_zoomRectFill, false, RectangleF.Empty);
                    }
                }
                if (viewRound.m_rectZoomOut != RectangleF.Empty)
                {
                    if (l_zoomPanOptions.m_zoomOutRectFill.m_enumStyle != GraphicsFillStyle.None)
                    {
                        DrawZoomRectRegion(viewRound.m_rectZoomOut, l_zoomPanOptions.m_zoomOutRectFill, false, RectangleF.Empty);
                    }
                }
                // The line draw data is drawn whenever zoom mode is active, whether or not the
                // rectangles above were set.
                m_rd.DrawWithDrawData(viewRound.m_drawDataZoomRectLines);
                m_rd.DrawWithDrawData(viewRound.m_drawDataZoomRectDashedLines);
            }
        }
        /// <summary>
        /// Fills the round graph's circle with m_fillGraph. The fill is painted as the circle's
        /// bounding square, and a circular stencil limits it to the circle when needed.
        /// </summary>
        private void DrawGraphFill(ViewRoundBase viewRound)
        {
            if (viewRound.m_fillGraph == null || viewRound.m_fillGraph.m_enumStyle == GraphicsFillStyle.None)
                return;

            PointFloat l_center = viewRound.DrawingCenter;
            float l_fDiameter = viewRound.Diameter;
            bool l_bGoingOutsideChartArea = false;

            // These are the corners of the rectangle spanned by (0,0) and (KS,JS), tested against
            // the graph circle below.
            var l_chartAreaArray = new [] { new PointFloat(0,0), new PointFloat(KS,0), 
                new PointFloat(KS,JS), new PointFloat(0,JS) };

            // Unless every corner lies inside the circle, a circular stencil mask is set so the
            // square fill is cut down to the circle shape.
            if (!MathRoutines.ArePointsInsideCircle(l_chartAreaArray, l_center, l_fDiameter / 2))
            {
                l_bGoingOutsideChartArea = true;
                //Create a stencil mask with the circle shape
                DrawCircleStencilMask(new PointFloat(l_center.X, l_center.Y), l_fDiameter / 2, 0, 2 * Math.PI);
            }
            //Draw circle
            RectangleF l_boundaringRectangle = new RectangleF(l_center.X - l_fDiameter / 2, l_center.Y - l_fDiameter / 2, l_fDiameter, l_fDiameter);
            // GraphBackgroundGradientRect is passed as the last argument in place of the
            // RectangleF.Empty used for the zoom rectangles.
            DrawZoomRectRegion(l_boundaringRectangle, viewRound.m_fillGraph, false, viewRound.GraphBackgroundGradientRect);
            // The stencil is disabled only when it was enabled above.
            if (l_bGoingOutsideChartArea)
                m_rd.DisableStencil();
        }
        /// <summary>
        /// The item is built at a point pushed outward from pt along the axis ring, then rotated by
        /// dAngle around pt. Its own text angle is kept readable by flipping the upside-down range.
        /// Shadow items and the item itself are appended to batchList, and the item is also
        /// returned.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification="Need special layout"), System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="Need special calculation")]
        private BatchTextDrawItem RenderAxisTitleShared(ViewRoundBase viewRound,
            AxisRoundBase axis,
            RoundAxisTitle title, PointFloat pt, double dDiameter, double dAngle, double dAxisWidth,
            ref List<BatchTextDrawItem> batchList)
        {
            // Both alignments are fixed to Far and are passed to the batch item unchanged.
            Alignment horzAlign = Alignment.Far;
            Alignment vertAlign = Alignment.Far;
            float x = pt.X;
            float y = pt.Y;
            // l_iExtraY stays 0, so the vertical shift is just the title's distance from the axis.
            int l_iExtraY = 0;
            int l_iTextAngleAttachedWidth = 0;
            // Top moves the title up (smaller y), Bottom moves it down, and any other value leaves
            // y unchanged.
            switch (title.m_enumVertAlign)
            {
                case AlignmentVertical.Top:
                    y -= l_iExtraY + title.m_iDistanceFromAxis;
                    break;
                case AlignmentVertical.Bottom:
                    y += l_iExtraY + title.m_iDistanceFromAxis;
                    break;
            }

            // dAxisWidth acts as a percentage of the radius. With width 10 and diameter 400, the
            // ring is 20 and the max ring is 200 - 20 = 180. An offset of 50% plus 5 px then gives
            // 95, so x grows by 20 + 95 = 115.
            int l_iRing = (int)(dAxisWidth * dDiameter / 200.0);
            int l_iMaxRing = (int)(dDiameter / 2.0 - l_iRing);
            l_iTextAngleAttachedWidth = (title.m_iRadialOffsetPercentage * l_iMaxRing / 100) + title.m_iRadialOffsetPixels;
            x += l_iRing + l_iTextAngleAttachedWidth;

            double dRadians = dAngle;
            PointFloat rotatedPoint = new PointFloat(x, y);
            // rotatedPoint is moved in place around pt by dAngle, which is in radians here.
            AxisRoundBase.RotateAroundCircleCenter(pt, ref rotatedPoint, dRadians);

            // From here dRadians holds degrees, despite its name. The title's own angle is
            // subtracted for reversed axes and added otherwise.
            dRadians = MathRoutines.RadiansAsDegrees(dRadians);
            if (axis.m_bReversed)
            {
                dRadians -= title.m_dAngle;
            }
            else
            {
                dRadians += title.m_dAngle;
            }
            // Adding 1800 keeps the dividend positive for values down to -1800, since C# % keeps
            // the sign of the dividend. For example, -30 becomes 1770, and 1770 % 360 is 330.
            dRadians = (dRadians + 1800) % 360;

            //Make title more readable when on round axis
            if (dRadians > 90 && dRadians < 270)
                dRadians = (dRadians + 180) % 360;

            // The rotated position is truncated to whole pixels.
            x = (int)rotatedPoint.X;
            y = (int)rotatedPoint.Y;
            PointFloat titleRenderPoint = new PointFloat(x, y);
            // Titles attached to the axis take their position from TransformAttachedTo, but they
            // keep the angle computed above.
            if (title.m_bAttachedToAxis)
                titleRenderPoint = axis.TransformAttachedTo(title);
            
            // The WinForms font is created lazily, at device PPI, on first use.
            if (title.m_font.m_fontWinforms == null)
                title.m_font.CreateAtDevicePPI();
            BatchTextDrawItem item = new BatchTextDrawItem(
                title, title, title.m_strTitleText, titleRenderPoint, title.m_font.m_fontWinforms, title.m_color, vertAlign, horzAlign, dRadians,
                ref title.m_batchAlignDataTemporary);
            // When the mouse is over this title and highlighting is enabled, the highlight color
            // replaces the title color.
            if (viewRound.MouseHighlighted.Item == (object)title && title.m_mouseHighlight != MouseOverHighlight.None)
                item.m_color = GetMouseHighlightColor(title);
            // Shadow items go into the list ahead of the main item, and the item returned is the
            // same instance that is added to the list.
            batchList.AddRange(title.m_shadow.ApplyTextBatchItem(item));
            batchList.Add(item);
            return item;
        }
        #endregion
    }
}
