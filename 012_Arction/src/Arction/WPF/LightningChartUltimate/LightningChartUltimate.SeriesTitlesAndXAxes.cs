/*
 * Draws the titles of the XY view's series and renders every X axis, moving per-series title items
 * through placement, clipping and the view's auto label locator. RenderSeriesTitles visits each Y
 * axis and its series, picks the title object for the concrete series type, and works out an
 * anchor and alignments unless the title is left to auto placement. Drawn titles go into one of
 * three item lists, and each list is passed to HY.LB or HY.SB under its own clip rectangle once
 * all axes are done. RenderXAxes calls NRC once per X axis, or twice in sweeping mode with the
 * value range shifted by one full span, collecting user labels across all axes for a single final
 * draw. Both methods read the current value with HY.w() before changing it through HY.NB and hand
 * it back afterwards; RenderSeriesTitles also swaps each title's GC and restores it before moving
 * on.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;
using Arction.WPF.LightningChartUltimate.Titles;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;

namespace Arction.WPF.LightningChartUltimate
{
    public sealed partial class LightningChartUltimate : ContentControl, IChartNode
    {
        //---------------------------------------------------------------------------
        void RenderSeriesTitles()	// TitleRendering
        {
            // These locals are declared once for the whole method, so a series whose branch does
            // not assign them (polygon, band or auto-placed titles) carries the values left by the
            // previous series into the draw item built below.
            float titleX, titleY;
            Alignment alignVert = Alignment.Center, alignHoriz = Alignment.Center;
            PointFloat titlePos = new PointFloat(0, 0);

            // This function will create lists of secondary label render data.
            // There are three lists: the "global" draw items, the items confined inside the graph margins and the items confined to the stack segment.

            List<A.HH> globalItems = new List<A.HH>(), marginItems = new List<A.HH>(), segmentItems = new List<A.HH>();
            // Reassigned only by the series-title and constant-line branches; polygon and band
            // series leave it pointing at the previous choice, but they set skipDirectDraw and so
            // never add to it.
            List<A.HH> targetItems = globalItems;				// Pointer to either of the lists initialized above.

            // seriesList, the segment bounds and the flags below are refilled or reset for each
            // axis or series rather than allocated inside the loops.
            IList<SeriesBaseXY> seriesList;
            float segmentTop, segmentHeight;
            BorderedFilledTitle title;
            bool limitInsideMargins, autoPlaced, skipDirectDraw;

            // Each Y axis supplies its own series and its own graph segment top and height, which
            // are the vertical reference for all titles of those series.
            foreach (var yAxis in this.m_viewXY.m_listYAxes)
            {
                // Vertical title positions below are computed inside this axis' segment, never the
                // whole graph.
                seriesList = this.m_viewXY.GetSeriesOfAxisY(yAxis);
                yAxis.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                foreach (SeriesBaseXY series in seriesList)
                {
                    // Per-series defaults: no title, margin limiting on, not auto placed; branches
                    // that do not match any known series type leave title null and nothing is
                    // drawn or registered.
                    title = null;
                    limitInsideMargins = true;
                    autoPlaced = false;
                    if (series.m_bVisible)
                    {
                        // Set true by every branch whose title must not be drawn in this pass,
                        // either because it is auto placed or because the type is positioned
                        // elsewhere.
                        skipDirectDraw = false;
                        //#####  Initial checking of each series to compile def series' list  #####
                        if (series is PointLineSeriesBase || series is BarSeries || series is StockSeries || series is IntensitySeriesBase || series is LineCollection)
                        {
                            // Each type test is checked in order and the first match supplies the
                            // title, so a series matching several tests uses the earliest one.
                            SeriesTitle seriesTitle = null;
                            if (series is PointLineSeriesBase)
                                seriesTitle = (series as PointLineSeriesBase).m_title;
                            else if (series is BarSeries)
                                seriesTitle = (series as BarSeries).m_title;
                            else if (series is StockSeries)
                                seriesTitle = (series as StockSeries).m_title;
                            else if (series is IntensitySeriesBase)
                                seriesTitle = ((IntensitySeriesBase)series).m_title;
                            else if (series is LineCollection)
                                seriesTitle = (series as LineCollection).m_title;

                            // Stack-segment limiting takes precedence over the title's own margin
                            // limit; a title with neither flag goes to the global list.
                            if (series.m_bLimitYToStackSegment)
                                targetItems = segmentItems;
                            else if (seriesTitle.m_bLimitInsideGraphMargins)
                                targetItems = marginItems;
                            else
                                targetItems = globalItems;
                            // An invisible title is still handed to the locator through GIC for
                            // point-line series and line collections; continue then skips all
                            // further work for this series, including the removal done for
                            // invisible series.
                            if (!seriesTitle.m_bVisible && this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                            {
                                // Register series to auto placement if the series title is invisible

                                if (series is PointLineSeriesBase)
                                    this.m_viewXY.m_autoLabelLocator.GIC(series as PointLineSeriesBase);
                                else if (series is LineCollection)
                                    this.m_viewXY.m_autoLabelLocator.GIC(series as LineCollection);
                                continue;
                            }
                            title = seriesTitle;
                            (seriesTitle as Title).m_rectDraw = Rectangle.Empty;
                            // Auto placement needs the title's own flag, the locator-wide switch
                            // and HB being false; if any of the three fails, the title is
                            // positioned explicitly here.
                            autoPlaced = seriesTitle.m_bAutoPlacement && this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && !(seriesTitle as Title).HB;

                            if (!autoPlaced)
                            {

                                // Only an Outer border pushes the anchor inward by the border
                                // width, so the border stays inside the margins.
                                bool outerBorder = seriesTitle.m_border.m_style == BorderType.Outer;
                                float borderWidth = seriesTitle.m_border.m_fWidth;
                                limitInsideMargins = seriesTitle.m_bLimitInsideGraphMargins;

                                {
                                    titleX = 0;
                                    titleY = 0;

                                    // Horizontal anchor: Left sits one pixel inside the left
                                    // margin, Center is the midpoint between m_iMarginLeft and SZ
                                    // minus m_iMarginRight, and any other value anchors one pixel
                                    // inside the right edge. With m_iMarginLeft 40, SZ 640 and
                                    // m_iMarginRight 20 the center anchor is (40 + 640 - 20) / 2 =
                                    // 330.
                                    switch (seriesTitle.m_enumHorizAlign)
                                    {
                                        case AlignmentHorizontal.Left:
                                            titleX = m_viewXY.m_iMarginLeft + 1;
                                            if (outerBorder) titleX += borderWidth;
                                            alignHoriz = Alignment.Far; break;
                                        case AlignmentHorizontal.Center:
                                            titleX = (m_viewXY.m_iMarginLeft + SZ - m_viewXY.m_iMarginRight) / 2;
                                            alignHoriz = Alignment.Center; break;
                                        default:
                                            titleX = SZ - m_viewXY.m_iMarginRight - 1;
                                            if (outerBorder) titleX -= borderWidth;
                                            alignHoriz = Alignment.Near;
                                            break;
                                    }
                                    // Vertical anchor within this axis' segment: Top at
                                    // segmentTop, Center at its middle, Bottom at its end. With
                                    // segmentTop 50 and segmentHeight 200 these give 50, 150 and
                                    // 250, with Top and Bottom moved inward by an outer border
                                    // width.
                                    switch (seriesTitle.m_enumVertAlign)
                                    {
                                        case AlignmentVertical.Top:
                                            titleY = segmentTop;
                                            if (outerBorder) titleY += borderWidth;
                                            alignVert = Alignment.Far; break;
                                        case AlignmentVertical.Center:
                                            // For a PolygonSeries with centered horizontal
                                            // alignment titleY stays at its reset value 0 instead
                                            // of the segment middle.
                                            if (!(series is PolygonSeries) || seriesTitle.m_enumHorizAlign != AlignmentHorizontal.Center)
                                                titleY = segmentTop + segmentHeight / 2f;
                                            alignVert = Alignment.Center; break;
                                        default:	// AlignmentVertical.Bottom:
                                            titleY = segmentTop + segmentHeight;
                                            if (outerBorder) titleY -= borderWidth;
                                            alignVert = Alignment.Near; break;
                                    }
                                    // The user offset is added last, after border adjustments, so
                                    // it shifts the final anchor by exactly m_offset pixels.
                                    titleX += seriesTitle.m_offset.m_iX; titleY += seriesTitle.m_offset.m_iY;

                                    titlePos = new PointFloat(titleX, titleY);
                                }
                            }
                            else
                                skipDirectDraw = true;
                        }
                        else if (series is PolygonSeries)
                        {
                            // Polygon titles are never drawn in this method; only their
                            // auto-placement state and the title reference are set here.
                            skipDirectDraw = true;
                            PolygonSeriesTitle polygonTitle = (series as PolygonSeries).m_title;
                            title = polygonTitle;
                            // Unlike series titles, a title with HB set can still be auto placed
                            // when its position is locked.
                            autoPlaced = (series as PolygonSeries).m_title.m_bAutoPlacement && this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement
                                && (!(title as Title).HB || polygonTitle.m_bLockAutoPosition);
                        }
                        else if (series is ConstantLine)
                        {
                            ConstantLine constantLine = series as ConstantLine;
                            SeriesTitle lineTitle = constantLine.m_title;

                            // Same list choice as for other series titles: stack-segment limit
                            // first, then the title's margin limit, else global.
                            if (series.m_bLimitYToStackSegment)
                                targetItems = segmentItems;
                            else if (lineTitle.m_bLimitInsideGraphMargins)
                                targetItems = marginItems;
                            else
                                targetItems = globalItems;
                            title = lineTitle;
                            limitInsideMargins = constantLine.m_title.m_bLimitInsideGraphMargins;
                            // Same three conditions as for series titles; when they hold, the
                            // explicit positioning below is skipped and the title goes to the
                            // locator.
                            autoPlaced = lineTitle.m_bAutoPlacement && this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && !(title as Title).HB;
                            if (!autoPlaced)
                            {
                                // Horizontal placement matches the series-title case: left or
                                // right edge inside the margins with outer-border correction, or
                                // the midpoint between them.
                                switch (lineTitle.m_enumHorizAlign)
                                {
                                    case AlignmentHorizontal.Left:
                                        titleX = m_viewXY.m_iMarginLeft + 1;
                                        if (lineTitle.m_border.m_style == BorderType.Outer) titleX += lineTitle.m_border.m_fWidth;
                                        alignHoriz = Alignment.Far; break;
                                    case AlignmentHorizontal.Center:
                                        titleX = (m_viewXY.m_iMarginLeft + SZ - m_viewXY.m_iMarginRight) / 2;
                                        alignHoriz = Alignment.Center; break;
                                    default:
                                        titleX = SZ - m_viewXY.m_iMarginRight - 1;
                                        if (lineTitle.m_border.m_style == BorderType.Outer) titleX -= lineTitle.m_border.m_fWidth;
                                        alignHoriz = Alignment.Near;
                                        break;
                                }
                                // The anchor height follows the line's value: constantLine.JB.YFC
                                // maps m_dValue into this segment and the result is rounded to
                                // whole pixels.
                                titleY = MathRoutines.RoundToInt(constantLine.JB.YFC(constantLine.m_dValue, segmentTop, segmentHeight));

                                // The alignment mapping here is the reverse of the series-title
                                // case: Top pairs with Near and Bottom with Far, and an outer
                                // border moves the anchor by its width in the same direction as
                                // the series case.
                                switch (lineTitle.m_enumVertAlign)
                                {
                                    case AlignmentVertical.Top:
                                        alignVert = Alignment.Near;
                                        if (lineTitle.m_border.m_style == BorderType.Outer) titleY += lineTitle.m_border.m_fWidth;
                                        break;
                                    case AlignmentVertical.Center:
                                        alignVert = Alignment.Center;
                                        break;
                                    default:	// AlignmentVertical.Bottom:
                                        alignVert = Alignment.Far;
                                        if (lineTitle.m_border.m_style == BorderType.Outer) titleY -= lineTitle.m_border.m_fWidth;
                                        break;
                                }
                                // With stack-segment limiting, a title whose anchor lies more than
                                // half the title height outside the segment is skipped entirely
                                // via continue. For segmentTop 100, segmentHeight 200 and a
                                // 20-pixel-high title, anchors from 90 to 310 are kept.
                                if (constantLine.m_bLimitYToStackSegment)
                                {
                                    // The font object is created through VLD only when it is still
                                    // null, so the measurement below always has a font.
                                    if (title.m_font.m_fontWinforms == null)
                                        title.m_font.VLD();

                                    System.Drawing.Font font = title.m_font.m_fontWinforms;
                                    // The measured size is cached in GC and measured again only
                                    // while GC is empty.
                                    if (title.GC == (RectangleF)Rectangle.Empty)
                                        title.GC = m_rd.FJ(title.m_strTitleText, font);	// Both MultiLine and OneLine -> SingleLine.
                                    float fTitleHalfHeight = title.GC.Height / 2;
                                    if (titleY < segmentTop - fTitleHalfHeight || titleY > segmentTop + segmentHeight + fTitleHalfHeight)
                                        continue;
                                }

                                // Offset is applied after the segment test, so an offset cannot
                                // bring a skipped title back or push a kept one out.
                                titleX += lineTitle.m_offset.m_iX; titleY += lineTitle.m_offset.m_iY;

                                titlePos = new PointFloat(titleX, titleY);
                            }
                            else
                                skipDirectDraw = true;
                        }
                        else if (series is Band)
                        {
                            // Bands follow the polygon path: never drawn here, and eligible for
                            // auto placement when HB is set only if the position is locked.
                            skipDirectDraw = true;
                            BandTitle bandTitle = (series as Band).m_title;
                            title = bandTitle;
                            autoPlaced = (series as Band).m_title.m_bAutoPlacement && this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement
                                && (!(title as Title).HB || bandTitle.m_bLockAutoPosition);
                        }
                        //#####  END of initial checking of each series to compile def series' list  #####
                        if (title != null && title.m_bVisible)
                        {
                            // Everything below runs only for titles that exist and are visible;
                            // hidden titles of visible series are neither drawn nor registered.
                            SeriesTitle seriesTitle = (title as SeriesTitle);
                            // When HB is set and the position is not locked, the title is first
                            // removed with KJC and the series is then registered again with GIC,
                            // so the locator does not keep an older entry for it.
                            if ((title as Title).HB && !seriesTitle.m_bLockAutoPosition && this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                            {
                                // Unregister the series title from its previous position in case there is an automatic label created for it previously.
                                this.m_viewXY.m_autoLabelLocator.KJC(title as Title);
                                //Register the corresponding series to autolocation. If the autolabel has already been registered then it will be replaced with the new one.
                                if (series is PointLineSeriesBase)
                                    this.m_viewXY.m_autoLabelLocator.GIC(series as PointLineSeriesBase);
                                else if (series is LineCollection)
                                    this.m_viewXY.m_autoLabelLocator.GIC(series as LineCollection);
                            }

                            // Fit in visible area approach
                            System.Drawing.Font font = new System.Drawing.Font(
                                    title.m_font.m_fontWinforms.FontFamily,
                                    title.m_font.m_fontWinforms.Size * 0.9f,
                                    title.m_font.m_fontWinforms.Style);
                            // GC is swapped for a measurement made with the 90 percent font and
                            // restored after drawing, so the code in between sees that measured
                            // size while the cached value survives the pass.
                            RectangleF rectTitleTmp = title.GC;
                            title.GC = HY.WB(title.m_strTitleText, font);

                            // For such titles YRC supplies the position and updates both
                            // alignments by reference, overriding whatever the branches above
                            // computed.
                            if ((title as Title).HB && !seriesTitle.m_bLockAutoPosition && !autoPlaced)
                            {
                                title.m_rectDraw = Rectangle.Empty;
                                titlePos = YRC(title, ref alignVert, ref alignHoriz);
                            }

                            // The draw item receives GC by reference, so it works with the
                            // temporary measurement, not the cached size.
                            A.HH drawItem = new A.HH(series, title, title.m_strTitleText, titlePos, font, title.m_color,
                                        alignHoriz, alignVert, title.m_dAngle, ref title.GC);

                            drawItem.J = HY.WB(title.m_strTitleText, font);
                            // HZC resolves the item's center using HY.WB as the measuring
                            // callback, and the title bounds are built around that center with the
                            // GC size.
                            PointFloat titleCenter = HZC(drawItem, new LightningChartUltimate.YC(HY.WB));
                            RectangleF retTitleBoundsTmp = new RectangleF(titleCenter.X - title.GC.Width / 2, titleCenter.Y - title.GC.Height / 2, title.GC.Width, title.GC.Height);
                            // Bounds are truncated to integers: a center of (100.6, 50.4) with a
                            // 40 by 12 size gives RectangleF(80.6, 44.4, 40, 12) and then
                            // Rectangle(80, 44, 40, 12).
                            title.m_rectDraw = new Rectangle((int)retTitleBoundsTmp.Left, (int)retTitleBoundsTmp.Top, (int)retTitleBoundsTmp.Width, (int)retTitleBoundsTmp.Height);

                            // Only explicitly positioned titles are drawn here; auto-placed and
                            // skipped titles get drawItem set to null, so they can't reach FIC
                            // further down.
                            if (!skipDirectDraw && !autoPlaced)
                            {
                                // The value read from HY.w() is kept so the temporary segment
                                // rectangle given to HY.NB can be undone through m_rd.SG after the
                                // fill and border are drawn.
                                RectangleF clipArea = HY.w();
                                if (series.m_bLimitYToStackSegment)
                                    HY.NB(new RectangleF(clipArea.X, segmentTop, clipArea.Width, segmentHeight));

                                // BSC draws the fill and border around the bounds with a centered
                                // pivot of (0.5, 0.5) and receives the margin limit and the view's
                                // DFB rectangle.
                                BSC(retTitleBoundsTmp, new PointFloat(0.5f, 0.5f), title.m_fill,
                                    limitInsideMargins, (RectangleF)this.m_viewXY.DFB,
                                    title.m_dAngle, title.m_border.m_style, title.m_border.m_fWidth, title.m_border.m_color1, title.m_border.m_color2);

                                // F is only set when this title is the one held by
                                // m_viewXY.VB.Item and its highlight mode is not None.
                                if (title == this.m_viewXY.VB.Item && title.m_mouseHighlight != MouseHighlight.None)
                                {
                                    drawItem.F = SMC(title);
                                }

                                if (series.m_bLimitYToStackSegment)
                                    m_rd.SG(clipArea);

                                // Shadow items from VRB are added before the title item, so the
                                // list passes them to the draw call ahead of the text they belong
                                // to.
                                targetItems.AddRange(title.m_shadow.VRB(drawItem));
                                targetItems.Add(drawItem);
                            }
                            else
                                drawItem = null;
                            // Restores the cached GC saved before the temporary measurement.
                            title.GC = rectTitleTmp;

                            A.YE autoItem = null;
                            // A copy of the final integer bounds, passed by reference into the
                            // locator item so the title's own m_rectDraw is not handed out.
                            RectangleF retTitleBoundsRefTmp = new RectangleF(title.m_rectDraw.Location, title.m_rectDraw.Size);

                            // see if this series has a secondary title and if required register it to auto placement.
                            if (series is PointLineSeriesBase || series is BarSeries || series is StockSeries || series is IntensitySeriesBase || series is LineCollection)
                            {
                                // This reads the same m_title field chosen at the top of the loop,
                                // now wrapped as a centered item with an empty position for the
                                // locator.
                                SeriesTitle secondaryTitle = null;
                                if (series is PointLineSeriesBase)
                                    secondaryTitle = (series as PointLineSeriesBase).m_title;
                                else if (series is BarSeries)
                                    secondaryTitle = (series as BarSeries).m_title;
                                else if (series is StockSeries)
                                    secondaryTitle = (series as StockSeries).m_title;
                                else if (series is IntensitySeriesBase)
                                    secondaryTitle = ((IntensitySeriesBase)series).m_title;
                                else if (series is LineCollection)
                                    secondaryTitle = (series as LineCollection).m_title;

                                // The locator item uses the title's unscaled font and Center
                                // alignment on both axes, not the 90 percent font and alignments
                                // used for drawing.
                                autoItem = new A.YE(new A.HH(series, secondaryTitle, secondaryTitle.m_strTitleText, new PointFloat(), secondaryTitle.m_font.m_fontWinforms, secondaryTitle.m_color,
                                    Alignment.Center, Alignment.Center, secondaryTitle.m_dAngle, ref retTitleBoundsRefTmp));
                            }
                            else if (series is PolygonSeries)
                            {
                                // will register polygon series title during auto label position of title
                            }
                            else if (series is ConstantLine)
                            {
                                ConstantLine constantLine = series as ConstantLine;
                                SeriesTitle lineTitle = constantLine.m_title;
                                // Constant line titles get the same centered locator item, built
                                // from the line's own title.
                                autoItem = new A.YE(new A.HH(series, lineTitle, lineTitle.m_strTitleText, new PointFloat(), lineTitle.m_font.m_fontWinforms, lineTitle.m_color,
                                    Alignment.Center, Alignment.Center, lineTitle.m_dAngle, ref retTitleBoundsRefTmp));
                            }
                            // Auto-placed titles hand their locator item to EIC (polygon and band
                            // titles have none and are skipped); directly drawn titles pass their
                            // draw item to FIC instead.
                            if (autoPlaced)
                            {
                                if (autoItem != null)
                                    this.m_viewXY.m_autoLabelLocator.EIC(autoItem);
                            }
                            else
                            {
                                if (drawItem != null)
                                    this.m_viewXY.m_autoLabelLocator.FIC(drawItem);
                            }
                        }
                    }
                    else
                    {
                        // series is invisible. Remove series title from auto location
                        BorderedFilledTitle hiddenTitle = null;
                        // Any recognised series type yields its title so KJC can drop it from the
                        // locator; an unknown type leaves hiddenTitle null and nothing is removed.
                        if (series is PointLineSeriesBase)
                            hiddenTitle = (series as PointLineSeriesBase).m_title;
                        else if (series is BarSeries)
                            hiddenTitle = (series as BarSeries).m_title;
                        else if (series is StockSeries)
                            hiddenTitle = (series as StockSeries).m_title;
                        else if (series is IntensitySeriesBase)
                            hiddenTitle = ((IntensitySeriesBase)series).m_title;
                        else if (series is ConstantLine)
                            hiddenTitle = (series as ConstantLine).m_title;
                        else if (series is Band)
                            hiddenTitle = (series as Band).m_title;
                        else if (series is PolygonSeries)
                            hiddenTitle = (series as PolygonSeries).m_title;
                        else if (series is LineCollection)
                            hiddenTitle = (series as LineCollection).m_title;

                        if (hiddenTitle != null)
                            this.m_viewXY.m_autoLabelLocator.KJC(hiddenTitle);
                    }
                }
            }
            //#####  Render secondary titles - START  #####
            if (globalItems.Count > 0)
                HY.LB(globalItems);
            // Segment-limited items are drawn one at a time because each needs the clip rectangle
            // of its own axis segment; global items were already drawn before this and margin
            // items come after.
            if (segmentItems.Count > 0)
            {
                // Apply AXIS' VERT CLIPPING.
                RectangleF clipArea = HY.w();
                foreach (A.HH item in segmentItems)
                {

                    // Items whose K is not a SeriesBaseXY are not drawn by this loop.
                    SeriesBaseXY itemSeries = item.K as SeriesBaseXY;
                    if (itemSeries != null)
                    {
                        // Default clip band is the area between the top and bottom margins: with
                        // RZ 500, m_iMarginTop 30 and m_iMarginBottom 50 it starts at 30 and is
                        // 420 high; an axis in JB replaces it with its segment.
                        float clipY = m_viewXY.m_iMarginTop;
                        float clipHeight = RZ - clipY - m_viewXY.m_iMarginBottom;

                        if (itemSeries.JB != null)
                            itemSeries.JB.GetGraphSegmentTopAndHeight(out clipY, out clipHeight);

                        // The horizontal extent always comes from DFB; only the vertical band
                        // changes per item.
                        HY.NB(new RectangleF(m_viewXY.DFB.X, clipY, m_viewXY.DFB.Width, clipHeight));
                        HY.SB(item.A, item.B, item.M, item.C, item.F, item.I, ref item.J);
                    }
                }
                // Restores the value read before this loop so the margin items and later drawing
                // are unaffected.
                HY.NB(clipArea);
            }
            // Margin-limited items are drawn together with CFB passed to HY.NB, and the previous
            // value is passed back afterwards.
            if (marginItems.Count > 0)
            {
                RectangleF clipArea = HY.w();
                HY.NB(this.m_viewXY.CFB);
                HY.LB(marginItems);
                HY.NB(clipArea);
            }
            //#####  Render secondary titles - END  #####
        }
        //---------------------------------------------------------------------------
        void RenderXAxes()	// Constant and point-line series rendering
        {
            // These three options stay constant and are passed unchanged to every NRC call in this
            // method.
            bool bSecondOption = true, bThirdOption = false, bFirstOption = true;
            // QEB is emptied at the start of each pass, before any axis is rendered.
            this.m_viewXY.QEB.Clear();

            // Shared by every NRC call across all axes and drawn once at the end, so user labels
            // end up after all axis items.
            List<A.HH> userLabels = new List<A.HH>();
            // Saved once and passed back to HY.NB as the last step, after the per-axis rectangles
            // have replaced it.
            RectangleF saveClipBounds = HY.w();
            // VW and JX are indexed in parallel, so position axisIndex in both arrays refers to
            // the same axis.
            for (int axisIndex = 0; axisIndex < IX; axisIndex++)
            {
                AxisX axisX = VW[axisIndex];
                float segmentPercent = JX[axisIndex];
                // Owners are set on the axis whenever either B or A is still null.
                if (axisX.B == null || axisX.A == null)
                    axisX.SetSubNodeOwners(this.m_viewXY);

                if (axisX.m_enumScrollMode == XAxisScrollMode.Sweeping)
                {
                    int nSweepingMode = 1;	// Check if we should switch to "two cutting rectangles (on left and right sides).

                    // The gap is a percentage of the axis span: with minimum 0, maximum 100 and
                    // m_dSweepingGapPercents 5, dGap is 5, and a scroll position above 95 switches
                    // to the two-rectangle mode.
                    double minMaxDiff = axisX.m_dMaximum - axisX.m_dMinimum;
                    double dGap = minMaxDiff * axisX.m_dSweepingGapPercents / 100;
                    if (axisX.m_dScrollPos > (axisX.m_dMaximum - dGap))
                        nSweepingMode = 2;

                    // Mode 1 renders the axis once over its plain minimum-to-maximum range, with
                    // Rectangle.Empty passed to HY.NB.
                    if (nSweepingMode == 1)
                    {
                        HY.NB(Rectangle.Empty);
                        List<A.HH> items = new List<A.HH>();
                        NRC(axisX, segmentPercent, this.m_viewXY.CFB.Height, 0, axisX.m_dMinimum,
                                          axisX.m_dMaximum, bFirstOption, bSecondOption, bThirdOption, true, ref items, ref userLabels);
                        if (items.Count > 0)
                            HY.LB(items);
                    }
                    else
                    {
                        // With scroll position 98, span 100 and gap 5 this is 3, the value where
                        // the first rectangle begins.
                        double dMaximumMinusScrollbarRange = axisX.m_dScrollPos - minMaxDiff + dGap;	// Max past plot in scrollable units.
                        // The same gap expressed in pixels of the plot width: 600 pixels between
                        // the margins at 5 percent gives 30.
                        int XGap = MathRoutines.RoundToInt((SZ - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight)
                                                            * axisX.m_dSweepingGapPercents / 100.0);	// Gap in pixels.

                        // Check if we can create first rectangle and create it if able.
                        Rectangle clipRect = this.m_viewXY.CFB;							// Saved original Coordinates.
                        // The first rectangle covers the part after the gap: from that coordinate
                        // to the right edge normally, or from the left margin up to it when the
                        // axis is reversed.
                        if (axisX.m_bReversed)
                        {
                            axisX.CS.X = clipRect.X - 1;												// Overlapping with axis just a little.
                            axisX.CS.Width = MathRoutines.RoundToInt(
                                                axisX.ValueToCoord(dMaximumMinusScrollbarRange) - m_viewXY.m_iMarginLeft);
                        }
                        else
                        {
                            axisX.CS.X = MathRoutines.RoundToInt(axisX.ValueToCoord(dMaximumMinusScrollbarRange));
                            axisX.CS.Width = SZ - m_viewXY.m_iMarginRight - axisX.CS.X + 1;		// We want it to reach the right axis.
                        }
                        // A zero or negative width means there is nothing to show on this side,
                        // and the first pass is skipped.
                        if (axisX.CS.Width > 0)
                        {
                            axisX.CS.Y = 0; axisX.CS.Height = RZ;								// Set new DRAW RECTANGLE vert limits.
                            List<A.HH> firstItems = new List<A.HH>();
                            this.HY.NB(axisX.CS);
                            // First pass uses the unshifted minimum and maximum.
                            this.NRC(axisX, segmentPercent, this.m_viewXY.CFB.Height, 0, axisX.m_dMinimum, axisX.m_dMaximum,
                                          bFirstOption, bSecondOption, bThirdOption, true, ref firstItems, ref userLabels);
                            // For drawing the collected items, CS is temporarily widened to the
                            // whole area beyond the cut (to SZ normally, from 0 when reversed),
                            // then restored so the axis keeps the narrower rectangle.
                            if (firstItems.Count > 0)
                            {
                                int nBackupCSWidth = axisX.CS.Width, nBackupCSXLeft = axisX.CS.X;
                                if (axisX.m_bReversed)
                                {
                                    axisX.CS.Width = m_viewXY.m_iMarginLeft + nBackupCSWidth;
                                    axisX.CS.X = 0;
                                }
                                else
                                {
                                    axisX.CS.Width = SZ - nBackupCSXLeft;
                                }
                                this.HY.NB(axisX.CS);
                                this.HY.LB(firstItems);
                                axisX.CS.X = nBackupCSXLeft;
                                axisX.CS.Width = nBackupCSWidth;
                            }
                            // Rectangle.Empty is passed again so the second rectangle starts from
                            // the same state as the first.
                            HY.NB(Rectangle.Empty);
                        }

                        // Check if we can create the second rectangle and create it if able.
                        bool bOverMaximumGtLeft = false;
                        if (axisX.m_bReversed)
                        {
                            // When reversed, DS starts at the coordinate of one span below the
                            // scroll position; if subtracting the pixel gap would pass the plot's
                            // left edge, the width is the plot width minus the gap.
                            axisX.DS.X = MathRoutines.RoundToInt(axisX.ValueToCoord(axisX.m_dScrollPos - minMaxDiff));// Says: clip here on right side.
                            if (axisX.DS.X - XGap < clipRect.Left)
                            {
                                axisX.DS.Width = clipRect.Right - clipRect.Left - XGap;
                                bOverMaximumGtLeft = true;
                            }
                            else
                                axisX.DS.Width = clipRect.Right - axisX.DS.X;
                        }
                        else
                        {
                            // Normally the cut lies at the coordinate of one span below the scroll
                            // position; if adding the gap would pass the right margin, DS keeps
                            // its previous X and takes the plot width minus the gap.
                            int clipX = MathRoutines.RoundToInt(axisX.ValueToCoord(axisX.m_dScrollPos - minMaxDiff));	// Says: clip here on left side.
                            if (clipX + XGap > SZ - m_viewXY.m_iMarginRight)
                            {
                                axisX.DS.Width = SZ - XGap - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;
                                bOverMaximumGtLeft = true;
                            }
                            else
                            {
                                // Otherwise DS starts one pixel left of the plot and ends at the
                                // cut.
                                axisX.DS.X = clipRect.X - 1;								// Overlapping with axis just a little.
                                axisX.DS.Width = clipX - axisX.DS.X;
                            }
                        }
                        // Second pass uses the range shifted by one full span, so minimum 0 and
                        // maximum 100 become 100 and 200.
                        if (axisX.DS.Width > 0)
                        {
                            List<A.HH> secondItems = new List<A.HH>();
                            axisX.DS.Y = 0; axisX.DS.Height = RZ;										// Set new DRAW RECTANGLE vert limits.
                            this.HY.NB(axisX.DS);
                            this.NRC(axisX, segmentPercent, this.m_viewXY.CFB.Height, 0, axisX.m_dMinimum + minMaxDiff, axisX.m_dMaximum + minMaxDiff,
                                          bFirstOption, bSecondOption, bThirdOption, true, ref secondItems, ref userLabels);
                            if (secondItems.Count > 0)
                            {
                                // As with the first rectangle, DS is widened only for drawing and
                                // restored afterwards, and only when it was not capped by the gap.
                                int nBackupDSWidth = axisX.DS.Width, nBackupDSXLeft = axisX.DS.X;
                                if (axisX.m_bReversed)
                                {
                                    if (!bOverMaximumGtLeft)
                                        axisX.DS.Width = SZ - nBackupDSXLeft;	// Always OK while drawing in entire EXTENDED AXIS RANGE.
                                }
                                else
                                {
                                    if (!bOverMaximumGtLeft)
                                    {
                                        axisX.DS.X = 0; axisX.DS.Width = m_viewXY.m_iMarginLeft + nBackupDSWidth;
                                    }
                                }
                                this.HY.NB(axisX.DS);
                                this.HY.LB(secondItems);
                                axisX.DS.X = nBackupDSXLeft; axisX.DS.Width = nBackupDSWidth;
                            }
                            // Rectangle.Empty is passed to HY.NB once the second rectangle is
                            // finished.
                            this.HY.NB(System.Drawing.Rectangle.Empty);
                        }
                    }
                }
                else	// NOT IN SWEEP MODE.
                {
                    // Outside sweeping mode, CS takes the view's DFB rectangle and a single pass
                    // covers the axis' own minimum to maximum.
                    axisX.CS = this.m_viewXY.DFB;
                    List<A.HH> items = new List<A.HH>();

                    HY.NB(GDIRectFEmpty);
                    this.NRC(axisX, segmentPercent, this.m_viewXY.CFB.Height, 0, axisX.m_dMinimum, axisX.m_dMaximum, bFirstOption, bSecondOption, bThirdOption, true, ref items, ref userLabels);
                    if (items.Count > 0)
                        this.HY.LB(items);
                }
                // When KX is set, title, units, label, alignment and tick alignment values are
                // copied back from arrays indexed by this axis.
                if (KX)
                {
                    axisX.m_title.m_enumVertAlign = YW[axisIndex];
                    axisX.m_units.m_enumVertAlign = ZW[axisIndex];
                    axisX.m_enumLabelsPos = XW[axisIndex];
                    axisX.m_enumAlignment = EX[axisIndex];
                    axisX.m_majorTickStyle.m_enumAlignment = GX[axisIndex];
                    axisX.m_minorTickStyle.m_enumAlignment = HX[axisIndex];
                }
                // UOB runs for every axis once its rendering is done, in both modes.
                axisX.UOB();
            }

            // Drawing X And Y User Labels.
            HY.NB(GDIRectFEmpty);
            if (userLabels.Count > 0)
                HY.LB(userLabels);

            // Hands back the value read at the start of the method.
            HY.NB(saveClipBounds);
        }
    }
}
