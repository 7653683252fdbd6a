/*
 * Gathers, places and draws the titles of visible XY series, walking each Y axis and every series
 * attached to it. For each visible series it picks a placement mode (custom, auto locked, auto
 * unlocked or manual), computes an anchor point and a measured, compensated draw rectangle, and
 * registers the title with the view's auto label locator, either as an auto-placed title to be
 * repositioned later or as a fixed title. Titles that are neither filled-background nor auto
 * unlocked get their background rendered immediately and their text items queued into one of three
 * local lists, chosen by stack-segment limiting and graph-margin limiting. Titles of hidden series
 * are removed from the locator. After the loops the lists are drawn in order: default layer, then
 * stack-limited items one by one under per-segment clips, then margin-limited items under the
 * visible plotting clip, with the earlier clip restored after each clipped pass.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using A;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate : UserControl, IChartNode
    {
        /// <summary>
        /// Positions the series titles of the XY view and renders them in batches.
        /// </summary>
        private void LAD()
        {
            // Anchor coordinates in screen space, assigned only in the manual-placement branches
            // and then copied into locationLabel2.
            float rotX;
            float rotY;

            // Both anchor alignments are declared outside the loops, so a title whose placement
            // mode assigns neither of them starts from the values left by the previous title;
            // custom placement may overwrite them through the ref arguments of DrawTextNoMap, and
            // auto locked sets both to Center.
            Alignment anchorTextAlignmentY = Alignment.Center;
            Alignment anchorTextAlignmentX = Alignment.Center;

            // Text anchor for the current title; like the alignments it keeps its previous value
            // unless manual, custom or locked placement writes it.
            Arction.RenderingDefinitions.PointFloat locationLabel2 = new Arction.RenderingDefinitions.PointFloat(0, 0);
            // Three target lists for text items: unclipped default layer, clipped to the visible
            // plotting rectangle, and clipped per stack segment; each is drawn in its own pass
            // after all series are processed.
            List<Arction.RenderingDefinitions.BatchTextDrawItem> m_listBatchTextDrawItems_DefaultLayer = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
            List<Arction.RenderingDefinitions.BatchTextDrawItem> m_listBatchTextDrawItems_XYGraphSegmentClip = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
            List<Arction.RenderingDefinitions.BatchTextDrawItem> m_listBatchTextDrawItems_StackedLimited = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
            // Alias that points at whichever of the three lists the current title belongs to; only
            // the title-series and constant-line branches reassign it, and items are only added
            // through this alias.
            List<Arction.RenderingDefinitions.BatchTextDrawItem> m_listBatchTextDrawItems = m_listBatchTextDrawItems_DefaultLayer;

            // With no Y-axis list nothing is gathered, and the three draw passes at the end see
            // empty lists and draw nothing.
            if (this.m_viewXY.m_listYAxes != null)
            {
                foreach (Axes.AxisY axisY in this.m_viewXY.m_listYAxes)
                {
                    // Only series bound to this Y axis are handled here, so each series is visited
                    // once per axis that returns it.
                    IList<Arction.WinForms.Charting.SeriesXY.SeriesBaseXY> listSeries = this.m_viewXY.GetSeriesOfAxisY(axisY);
                    float top;
                    float height;
                    // Vertical extent of this axis's graph segment; every title of the axis's
                    // series is aligned against it, e.g. top alignment uses top and bottom
                    // alignment uses top + height.
                    axisY.GetGraphSegmentTopAndHeight(out top, out height);

                    foreach (Arction.WinForms.Charting.SeriesXY.SeriesBaseXY series in listSeries)
                    {
                        // Stays null when the series type has no title branch below or its title
                        // is hidden, which makes the later null check skip the series entirely.
                        Titles.BorderedFilledTitle title = null;
                        // Passed to RenderTitleBackground; it stays true unless manual placement
                        // of a title series, or any constant line, copies the title's own flag
                        // into it.
                        bool bLimitInsideGraphMargins = true;

                        if (series.m_bVisible)
                        {
                            // Stacking state is synchronised before the axis checks below, so a
                            // series in the wrong stacking state is switched even if it then fails
                            // those checks.
                            if (false == series.CheckSyncGraphYStackingStateChange(this.m_viewXY))
                            {
                                series.TryChangeSynchronizeGraphYAxisStacking(this.m_viewXY);
                            }

                            // A series without its Y or X axis aborts the whole pass with a
                            // ChartException; nothing gathered so far is drawn, since the draw
                            // passes run only after the loops.
                            if (false == this.m_viewXY.ContainsAxisY(series))
                            {
                                //series has no axisY association
                                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "At least one YAxis(s) must exist for rendering.", false);
                            }
                            if (false == this.m_viewXY.ContainsAxisX(series))
                            {
                                //series has no axisX association
                                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "At least one XAxis(s) must exist for rendering.", false);
                            }

                            // Set for polygon and band series; when true the title is never queued
                            // for drawing here and gets no batch item for the locator.
                            bool bFilledBackground = false;
                            // Stays None for series types without a title branch; None matches no
                            // later mode check.
                            TitleAutoPlacement titleAutoPlacement = TitleAutoPlacement.None;
                            // These five series types each carry their own SeriesTitle field, so
                            // the title is fetched by a cast per type rather than through a shared
                            // base member.
                            if (series is Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase ||
                                series is Arction.WinForms.Charting.SeriesXY.BarSeries ||
                                series is Arction.WinForms.Charting.SeriesXY.StockSeries ||
                                series is Arction.WinForms.Charting.SeriesXY.IntensitySeriesBase ||
                                series is Arction.WinForms.Charting.SeriesXY.LineCollection)
                            {
                                Titles.SeriesTitle title2 = null;
                                if (series is Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase)
                                {
                                    title2 = ((Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase)series).m_title;
                                }
                                else if (series is Arction.WinForms.Charting.SeriesXY.BarSeries)
                                {
                                    title2 = ((Arction.WinForms.Charting.SeriesXY.BarSeries)series).m_title;
                                }
                                else if (series is Arction.WinForms.Charting.SeriesXY.StockSeries)
                                {
                                    title2 = ((Arction.WinForms.Charting.SeriesXY.StockSeries)series).m_title;
                                }
                                else if (series is Arction.WinForms.Charting.SeriesXY.IntensitySeriesBase)
                                {
                                    title2 = ((Arction.WinForms.Charting.SeriesXY.IntensitySeriesBase)series).m_title;
                                }
                                else if (series is Arction.WinForms.Charting.SeriesXY.LineCollection)
                                {
                                    title2 = ((Arction.WinForms.Charting.SeriesXY.LineCollection)series).m_title;
                                }

                                // List choice gives stack-segment limiting priority over margin
                                // limiting: a series limited to its stack segment goes to the
                                // stacked list even when its title also limits itself to the graph
                                // margins.
                                if (series.m_bLimitYToStackSegment)
                                {
                                    m_listBatchTextDrawItems = m_listBatchTextDrawItems_StackedLimited;
                                }
                                else if (title2.m_bLimitInsideGraphMargins)
                                {
                                    m_listBatchTextDrawItems = m_listBatchTextDrawItems_XYGraphSegmentClip;
                                }
                                else
                                {
                                    m_listBatchTextDrawItems = m_listBatchTextDrawItems_DefaultLayer;
                                }

                                // Every path through this block ends in continue, so a hidden
                                // title gets no batch item and no new locator entry; for
                                // point-line and line-collection series the locator's series
                                // titles are removed first.
                                if (false == title2.m_bVisible)
                                {
                                    //series title not in use -> remove series title of locator
                                    if (series is Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase)
                                    {
                                        m_viewXY.m_autoLabelLocator.RemoveSeriesTitles(series as Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase);
                                    }
                                    else if (series is Arction.WinForms.Charting.SeriesXY.LineCollection)
                                    {
                                        m_viewXY.m_autoLabelLocator.RemoveSeriesTitles(series as Arction.WinForms.Charting.SeriesXY.LineCollection);
                                    }
                                    if (false == m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                    {
                                        //no series titles
                                        continue;
                                    }
                                    if (series is Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase)
                                    {
                                        m_viewXY.m_autoLabelLocator.RemoveSeriesTitles(series as Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase);
                                        continue;
                                    }
                                    if (series is Arction.WinForms.Charting.SeriesXY.LineCollection)
                                    {
                                        m_viewXY.m_autoLabelLocator.RemoveSeriesTitles(series as Arction.WinForms.Charting.SeriesXY.LineCollection);
                                    }
                                    continue;
                                }
                                // The title is assigned only after the visibility check, so a
                                // non-null title from here on means a visible one.
                                title = title2;

                                //set title position; custom, auto placement locked or unlocked, manual
                                if (title2.UsesCustomPlacement)
                                {
                                    titleAutoPlacement = TitleAutoPlacement.Custom;
                                }
                                else if (this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                {
                                    if (title2.m_bAutoPlacement)
                                    {
                                        if (title2.m_bLockAutoPosition)
                                        {
                                            titleAutoPlacement = TitleAutoPlacement.AutoLocked;
                                        }
                                        else
                                        {
                                            titleAutoPlacement = TitleAutoPlacement.AutoUnlocked;
                                        }
                                    }
                                    else
                                    {
                                        titleAutoPlacement = TitleAutoPlacement.Manual;
                                    }
                                }
                                else
                                {
                                    //all SeriesTitles are custom
                                    titleAutoPlacement = TitleAutoPlacement.Manual;
                                }

                                // Only manual placement computes the anchor from margins and
                                // segment bounds; custom and auto locked compute it later, and
                                // auto unlocked leaves it to the locator.
                                if (titleAutoPlacement == TitleAutoPlacement.Manual)
                                {
                                    // An outer border grows outward from the text box, so the
                                    // anchor is moved inward by the border width to keep the
                                    // border inside the margins.
                                    bool bOuterBorder = title2.m_border.m_style == BorderType.Outer;
                                    float borderWidth = title2.m_border.m_fWidth;
                                    //graph-limit
                                    bLimitInsideGraphMargins = title2.m_bLimitInsideGraphMargins;
                                    // Reset so that a vertical case which does not assign rotY
                                    // leaves it at zero instead of a stale value.
                                    rotX = 0.0f;
                                    rotY = 0.0f;

                                    //1. figure out general position for SeriesTitle
                                    if (title2.m_enumHorizAlign == AlignmentHorizontal.Left)
                                    {
                                        // Example: left margin 60 with an outer border of width 2
                                        // gives rotX = 60 + 1 + 2 = 63, with the text anchored on
                                        // its Far side.
                                        rotX = m_viewXY.m_iMarginLeft + 1;
                                        if (bOuterBorder)
                                        {
                                            rotX += borderWidth;
                                        }
                                        anchorTextAlignmentX = Alignment.Far;
                                    }
                                    else if (title2.m_enumHorizAlign == AlignmentHorizontal.Center)
                                    {
                                        // Midpoint between the left margin and au minus the right
                                        // margin; e.g. left margin 60, au 800, right margin 40
                                        // gives (60 + 800 - 40) / 2 = 410, anchored at the text's
                                        // center.
                                        rotX = (m_viewXY.m_iMarginLeft + au - m_viewXY.m_iMarginRight) / 2;
                                        anchorTextAlignmentX = Alignment.Center;
                                    }
                                    else
                                    {
                                        // Right edge mirrors the left case: au - 40 - 1 = 759 for
                                        // the numbers above, minus the border width for an outer
                                        // border, with the text anchored on its Near side.
                                        rotX = au - m_viewXY.m_iMarginRight - 1;
                                        if (bOuterBorder)
                                        {
                                            rotX -= borderWidth;
                                        }
                                        anchorTextAlignmentX = Alignment.Near;
                                    }

                                    if (title2.m_enumVertAlign == AlignmentVertical.Top)
                                    {
                                        // Top of this axis's segment, pushed down by an outer
                                        // border; anchored Far, as with the left edge.
                                        rotY = top;
                                        if (bOuterBorder)
                                        {
                                            rotY += borderWidth;
                                        }
                                        anchorTextAlignmentY = Alignment.Far;
                                    }
                                    else if (title2.m_enumVertAlign == AlignmentVertical.Center)
                                    {
                                        // Vertical center of the segment, e.g. top 50 and height
                                        // 300 give (50 + 50 + 300) / 2 = 200; when the condition
                                        // is false rotY keeps the zero set above.
                                        if (!(series is Arction.WinForms.Charting.SeriesXY.PolygonSeries && title2.m_enumHorizAlign == AlignmentHorizontal.Center))
                                        {
                                            rotY = (top + top + height) / 2.0f;
                                        }
                                        anchorTextAlignmentY = Alignment.Center;
                                    }
                                    else
                                    {
                                        // Bottom of the segment, top + height, pulled up by an
                                        // outer border and anchored Near.
                                        rotY = top + height;
                                        if (bOuterBorder)
                                        {
                                            rotY -= borderWidth;
                                        }
                                        anchorTextAlignmentY = Alignment.Near;
                                    }

                                    //2. apply the offset
                                    rotX += title2.m_offset.m_iX;
                                    // The offset is added after alignment, so it shifts the
                                    // aligned point; e.g. rotY 200 with offset Y of -15 gives 185.
                                    rotY += title2.m_offset.m_iY;

                                    // Only manual placement writes the location here; the other
                                    // modes write it after the measurement below.
                                    locationLabel2 = new Arction.RenderingDefinitions.PointFloat(rotX, rotY);
                                }
                            }
                            else if (series is Arction.WinForms.Charting.SeriesXY.PolygonSeries)
                            {
                                // Polygon titles use the same mode precedence but never compute a
                                // manual anchor, and because of the filled background they are
                                // never queued for drawing in this method.
                                bFilledBackground = true;
                                titleAutoPlacement = TitleAutoPlacement.None;
                                // A PolygonSeriesTitle is accepted as the common
                                // BorderedFilledTitle, so the shared code below handles it like
                                // the SeriesTitle cases.
                                Titles.PolygonSeriesTitle polygonTitle = ((Arction.WinForms.Charting.SeriesXY.PolygonSeries)series).m_title;
                                if (false == polygonTitle.m_bVisible)
                                {
                                    continue;
                                }
                                title = polygonTitle;

                                if (polygonTitle.UsesCustomPlacement)
                                {
                                    titleAutoPlacement = TitleAutoPlacement.Custom;
                                }
                                else if (this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                {
                                    if (polygonTitle.m_bAutoPlacement)
                                    {
                                        if (polygonTitle.m_bLockAutoPosition)
                                        {
                                            titleAutoPlacement = TitleAutoPlacement.AutoLocked;
                                        }
                                        else
                                        {
                                            titleAutoPlacement = TitleAutoPlacement.AutoUnlocked;
                                        }
                                    }
                                    else
                                    {
                                        titleAutoPlacement = TitleAutoPlacement.Manual;
                                    }
                                }
                                else
                                {
                                    titleAutoPlacement = TitleAutoPlacement.Manual;
                                }
                            }
                            else if (series is Arction.WinForms.Charting.SeriesXY.ConstantLine)
                            {
                                // Constant-line titles sit on the line's value, so their vertical
                                // anchor comes from the Y axis rather than from the segment edges.
                                Arction.WinForms.Charting.SeriesXY.ConstantLine cl = series as Arction.WinForms.Charting.SeriesXY.ConstantLine;
                                Titles.SeriesTitle lineTitle = cl.m_title;
                                if (false == lineTitle.m_bVisible)
                                {
                                    continue;
                                }

                                // Same list choice as the title-series branch: stack limiting
                                // before margin limiting.
                                if (series.m_bLimitYToStackSegment)
                                {
                                    m_listBatchTextDrawItems = m_listBatchTextDrawItems_StackedLimited;
                                }
                                else if (lineTitle.m_bLimitInsideGraphMargins)
                                {
                                    m_listBatchTextDrawItems = m_listBatchTextDrawItems_XYGraphSegmentClip;
                                }
                                else
                                {
                                    m_listBatchTextDrawItems = m_listBatchTextDrawItems_DefaultLayer;
                                }
                                title = lineTitle;
                                // Unlike the title-series branch, the margin flag is taken from
                                // the title in every placement mode, not only in manual placement.
                                bLimitInsideGraphMargins = lineTitle.m_bLimitInsideGraphMargins;

                                if (lineTitle.UsesCustomPlacement)
                                {
                                    titleAutoPlacement = TitleAutoPlacement.Custom;
                                }
                                else if (this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                {
                                    if (lineTitle.m_bAutoPlacement)
                                    {
                                        if (lineTitle.m_bLockAutoPosition)
                                        {
                                            titleAutoPlacement = TitleAutoPlacement.AutoLocked;
                                        }
                                        else
                                        {
                                            titleAutoPlacement = TitleAutoPlacement.AutoUnlocked;
                                        }
                                    }
                                    else
                                    {
                                        titleAutoPlacement = TitleAutoPlacement.Manual;
                                    }
                                }
                                else
                                {
                                    titleAutoPlacement = TitleAutoPlacement.Manual;
                                }

                                if (titleAutoPlacement == TitleAutoPlacement.Manual)
                                {
                                    // Horizontal placement repeats the margin and border
                                    // arithmetic of the title-series branch.
                                    if (lineTitle.m_enumHorizAlign == AlignmentHorizontal.Left)
                                    {
                                        rotX = m_viewXY.m_iMarginLeft + 1;
                                        if (lineTitle.m_border.m_style == BorderType.Outer)
                                        {
                                            rotX += lineTitle.m_border.m_fWidth;
                                        }
                                        anchorTextAlignmentX = Alignment.Far;
                                    }
                                    else if (lineTitle.m_enumHorizAlign == AlignmentHorizontal.Center)
                                    {
                                        rotX = (m_viewXY.m_iMarginLeft + au - m_viewXY.m_iMarginRight) / 2;
                                        anchorTextAlignmentX = Alignment.Center;
                                    }
                                    else
                                    {
                                        rotX = au - m_viewXY.m_iMarginRight - 1;
                                        if (lineTitle.m_border.m_style == BorderType.Outer)
                                        {
                                            rotX -= lineTitle.m_border.m_fWidth;
                                        }
                                        anchorTextAlignmentX = Alignment.Near;
                                    }

                                    //vertical position follows the line value
                                    rotY = MathRoutines.RoundToInt(cl.m_iGrfYAxis.ToScreen(cl.m_dValue, top, height));
                                    // The Near/Far pairing here is the opposite of the
                                    // segment-edge case: top alignment anchors Near and bottom
                                    // anchors Far, and an outer border shifts the anchor by its
                                    // width in the matching direction.
                                    if (lineTitle.m_enumVertAlign == AlignmentVertical.Top)
                                    {
                                        anchorTextAlignmentY = Alignment.Near;
                                        if (lineTitle.m_border.m_style == BorderType.Outer)
                                        {
                                            rotY += lineTitle.m_border.m_fWidth;
                                        }
                                    }
                                    else if (lineTitle.m_enumVertAlign == AlignmentVertical.Center)
                                    {
                                        anchorTextAlignmentY = Alignment.Center;
                                    }
                                    else
                                    {
                                        anchorTextAlignmentY = Alignment.Far;
                                        if (lineTitle.m_border.m_style == BorderType.Outer)
                                        {
                                            rotY -= lineTitle.m_border.m_fWidth;
                                        }
                                    }

                                    // The title is dropped when the line's screen Y lies more than
                                    // half a title height outside the segment. Example: top 100,
                                    // height 200, title height 20 keeps titles for rotY from 90 to
                                    // 310 inclusive. The test runs before the offset is added.
                                    if (cl.m_bLimitYToStackSegment)
                                    {
                                        //skip the title when the line is outside of its stack segment
                                        Font font = title.m_font;
                                        // The full-size font measurement is computed once and kept
                                        // on the title; later measurements with the reduced font
                                        // are restored away before the method moves on, so this
                                        // cached value stays full-size.
                                        if (title.m_rectMeasured == RectangleF.Empty)
                                        {
                                            title.m_rectMeasured = BG(title.m_strTitleText, font);
                                        }
                                        float halfHeight = title.m_rectMeasured.Height / 2f;
                                        // Note the check uses the height from m_rectMeasured,
                                        // which may have been filled by an earlier pass rather
                                        // than here.
                                        if (rotY < top - halfHeight || top + height + halfHeight < rotY)
                                        {
                                            continue;
                                        }
                                    }

                                    rotX += lineTitle.m_offset.m_iX;
                                    rotY += lineTitle.m_offset.m_iY;

                                    locationLabel2 = new Arction.RenderingDefinitions.PointFloat(rotX, rotY);
                                }
                            }
                            else if (series is Arction.WinForms.Charting.SeriesXY.Band)
                            {
                                // Band titles, like polygon titles, set the filled-background flag
                                // and get a placement mode only, with no anchor computed and no
                                // draw list assigned.
                                bFilledBackground = true;
                                Titles.SeriesTitle bandTitle = ((Arction.WinForms.Charting.SeriesXY.Band)series).m_title;
                                if (false == bandTitle.m_bVisible)
                                {
                                    continue;
                                }
                                title = bandTitle;

                                if (bandTitle.UsesCustomPlacement)
                                {
                                    titleAutoPlacement = TitleAutoPlacement.Custom;
                                }
                                else if (this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                {
                                    if (bandTitle.m_bAutoPlacement)
                                    {
                                        if (bandTitle.m_bLockAutoPosition)
                                        {
                                            titleAutoPlacement = TitleAutoPlacement.AutoLocked;
                                        }
                                        else
                                        {
                                            titleAutoPlacement = TitleAutoPlacement.AutoUnlocked;
                                        }
                                    }
                                    else
                                    {
                                        titleAutoPlacement = TitleAutoPlacement.Manual;
                                    }
                                }
                                else
                                {
                                    titleAutoPlacement = TitleAutoPlacement.Manual;
                                }
                            }

                            // Reached only for visible titles of the handled series types;
                            // everything below measures the title, draws it when allowed and
                            // registers it with the locator.
                            if (title != null)
                            {
                                // A custom-placed title must not take part in auto placement, so
                                // it and the series' titles are removed from the locator while
                                // auto-placement is enabled.
                                if (titleAutoPlacement == TitleAutoPlacement.Custom &&
                                    m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                {
                                    m_viewXY.m_autoLabelLocator.RemoveTitle(title);

                                    if (series is Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase)
                                    {
                                        m_viewXY.m_autoLabelLocator.RemoveSeriesTitles(series as Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase);
                                    }
                                    else if (series is Arction.WinForms.Charting.SeriesXY.LineCollection)
                                    {
                                        m_viewXY.m_autoLabelLocator.RemoveSeriesTitles(series as Arction.WinForms.Charting.SeriesXY.LineCollection);
                                    }
                                }

                                //Set the font size
                                Font fontTemp = new Font(title.m_font.FontFamily, title.m_font.Size * 0.9f, title.m_font.Style);

                                // m_rectMeasured is temporarily replaced with the reduced-font
                                // measurement for building the batch item and draw rectangle, then
                                // restored before the method moves on to the next series.
                                RectangleF rectBeforeMeasure = title.m_rectMeasured;
                                title.m_rectMeasured = BG(title.m_strTitleText, fontTemp);
                                if (titleAutoPlacement == TitleAutoPlacement.Custom)
                                {
                                    // DrawTextNoMap supplies the location for custom placement and
                                    // may change both alignments through its ref parameters.
                                    locationLabel2 = DrawTextNoMap(title, ref anchorTextAlignmentY, ref anchorTextAlignmentX);
                                }
                                else if (titleAutoPlacement == TitleAutoPlacement.AutoLocked)
                                {
                                    // Auto locked converts the stored graph projection back
                                    // through the series' axes, truncating to whole pixels, and
                                    // centers the text on that point.
                                    locationLabel2.X = (int)series.m_iGrfXAxis.ToScreen(title.m_ptdLockedGraphXYProjection.GraphXProjection, false);
                                    locationLabel2.Y = (int)series.m_iGrfYAxis.ToScreen(title.m_ptdLockedGraphXYProjection.GraphYProjection, top, height);
                                    anchorTextAlignmentX = Alignment.Center;
                                    anchorTextAlignmentY = Alignment.Center;
                                }

                                Arction.RenderingDefinitions.BatchTextDrawItem batchitem = new Arction.RenderingDefinitions.BatchTextDrawItem(
                                    series, title, title.m_strTitleText,
                                    locationLabel2, fontTemp, title.m_color,
                                    anchorTextAlignmentX, anchorTextAlignmentY,
                                    title.m_dAngle,
                                    ref title.m_rectMeasured
                                    );
                                // The measured rectangle on the item is set explicitly from the
                                // reduced-font measurement before point compensation reads it.
                                batchitem.m_rectFTextMeasured = BG(title.m_strTitleText, fontTemp);
                                // The compensated point is used as the center of the draw
                                // rectangle. Example: compensated point (200, 100) and measured
                                // size 80 x 20 give a rectangle at (160, 90) sized 80 x 20,
                                // truncated to integers in m_rectDraw.
                                PointFloat p2 = GdiPlusPointCompensation(batchitem, BG);
                                RectangleF rcComp = new RectangleF(
                                    p2.X - title.m_rectMeasured.Width / 2.0f,
                                    p2.Y - title.m_rectMeasured.Height / 2.0f,
                                    title.m_rectMeasured.Width,
                                    title.m_rectMeasured.Height
                                    );
                                // m_rectDraw is written for every mode, including auto unlocked,
                                // and it seeds the rectangle of a newly created auto-placed title
                                // below.
                                title.m_rectDraw = new Rectangle((int)rcComp.Left, (int)rcComp.Top, (int)rcComp.Width, (int)rcComp.Height);

                                //Draw the text
                                if (false == bFilledBackground && titleAutoPlacement != TitleAutoPlacement.AutoUnlocked)
                                {
                                    // For stack-limited series the clip is narrowed to this
                                    // segment's vertical range while the background is rendered,
                                    // then restored, so the background cannot spill into
                                    // neighbouring segments.
                                    RectangleF savedClip = GN.GetGraphSegmentRectangleClip();
                                    if (series.m_bLimitYToStackSegment)
                                    {
                                        GN.SetGraphSegmentRectangleClip(new RectangleF(savedClip.X, top, savedClip.Width, height));
                                    }
                                    // The background rectangle is the compensated rectangle
                                    // rotated about its center (0.5, 0.5) by the title angle;
                                    // margin limiting uses the view's graph area.
                                    RenderTitleBackground(rcComp, new PointFloat(0.5f, 0.5f), title.m_fill, bLimitInsideGraphMargins,
                                        m_viewXY.GraphAreaRectangle, title.m_dAngle,
                                        title.m_border.m_style, title.m_border.m_fWidth, title.m_border.m_color1, title.m_border.m_color2);
                                    // Highlight changes only the text color of this frame's batch
                                    // item; the title's own color is left unchanged.
                                    if (title == this.m_viewXY.m_highlightedTitle.Item)
                                    {
                                        if (title.m_mouseHighlight != MouseOverHighlight.None)
                                        {
                                            batchitem.m_color = GetMouseHighlightColor(title);
                                        }
                                    }
                                    if (series.m_bLimitYToStackSegment)
                                    {
                                        GN.SetGraphSegmentRectangleClip(savedClip);
                                    }
                                    // Shadow items are added to the same list ahead of the text
                                    // item, so they share its clipping pass and come before it in
                                    // drawing order.
                                    m_listBatchTextDrawItems.AddRange(title.m_shadow.GenerateDropShadowBatchItems(batchitem));
                                    m_listBatchTextDrawItems.Add(batchitem);
                                }
                                else
                                {
                                    // A null item marks that nothing was queued, which also keeps
                                    // the title out of the locator's fixed titles below.
                                    batchitem = null;
                                }
                                // Restores the measurement saved before the reduced-font pass.
                                title.m_rectMeasured = rectBeforeMeasure;
                                // Stays null unless the title uses auto placement and belongs to a
                                // title series or constant line.
                                AutoPlacedTitle tri = null;

                                RectangleF rcTitle = new RectangleF(title.m_rectDraw.Location, title.m_rectDraw.Size);
                                if (series is Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase ||
                                    series is Arction.WinForms.Charting.SeriesXY.BarSeries ||
                                    series is Arction.WinForms.Charting.SeriesXY.StockSeries ||
                                    series is Arction.WinForms.Charting.SeriesXY.IntensitySeriesBase ||
                                    series is Arction.WinForms.Charting.SeriesXY.LineCollection)
                                {
                                    Arction.WinForms.Charting.Titles.SeriesTitle titleTemp = null;

                                    if (series is Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase)
                                    {
                                        titleTemp = ((Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase)series).m_title;
                                    }
                                    else if (series is Arction.WinForms.Charting.SeriesXY.BarSeries)
                                    {
                                        titleTemp = ((Arction.WinForms.Charting.SeriesXY.BarSeries)series).m_title;
                                    }
                                    else if (series is Arction.WinForms.Charting.SeriesXY.StockSeries)
                                    {
                                        titleTemp = ((Arction.WinForms.Charting.SeriesXY.StockSeries)series).m_title;
                                    }
                                    else if (series is Arction.WinForms.Charting.SeriesXY.IntensitySeriesBase)
                                    {
                                        titleTemp = ((Arction.WinForms.Charting.SeriesXY.IntensitySeriesBase)series).m_title;
                                    }
                                    else if (series is Arction.WinForms.Charting.SeriesXY.LineCollection)
                                    {
                                        titleTemp = ((Arction.WinForms.Charting.SeriesXY.LineCollection)series).m_title;
                                    }

                                    // Each auto-placed title object is created once and then
                                    // refreshed in place every pass. For unlocked titles the
                                    // position is reset to NaN and the placement state cleared so
                                    // the locator places them anew; locked titles keep their
                                    // position.
                                    if (titleAutoPlacement == TitleAutoPlacement.AutoUnlocked ||
                                        titleAutoPlacement == TitleAutoPlacement.AutoLocked)
                                    {
                                        if (titleTemp.m_autoTitle == null)
                                        {
                                            titleTemp.m_autoTitle = new AutoPlacedTitle(
                                                new Arction.RenderingDefinitions.BatchTextDrawItem(series, titleTemp, titleTemp.m_strTitleText, new Arction.RenderingDefinitions.PointFloat(0, 0),
                                                        fontTemp, titleTemp.m_color,
                                                        Alignment.Center, Alignment.Center,
                                                        titleTemp.m_dAngle,
                                                        ref rcTitle
                                                    )
                                                );
                                        }
                                        else
                                        {
                                            // Font, text, color, angle and owners are copied each
                                            // pass so changes to the title made since the previous
                                            // pass reach the locator.
                                            titleTemp.m_autoTitle.m_drawItem.m_color = titleTemp.m_color;
                                            titleTemp.m_autoTitle.m_drawItem.m_dAngle = titleTemp.m_dAngle;
                                            titleTemp.m_autoTitle.m_drawItem.m_font = fontTemp;
                                            titleTemp.m_autoTitle.m_drawItem.m_objectRelated = series;
                                            titleTemp.m_autoTitle.m_drawItem.m_strText = titleTemp.m_strTitleText;
                                            titleTemp.m_autoTitle.m_drawItem.m_titleRelated = titleTemp;

                                            if (!titleTemp.m_bLockAutoPosition)
                                            {
                                                titleTemp.m_autoTitle.m_position = new PointDouble2D(double.NaN, double.NaN);
                                                titleTemp.m_autoTitle.m_placementState = null;
                                            }
                                        }
                                        tri = titleTemp.m_autoTitle;
                                    }
                                }
                                else if (series is Arction.WinForms.Charting.SeriesXY.ConstantLine)
                                {
                                    // Constant-line titles follow the same create-or-refresh rule
                                    // as the title-series case above.
                                    Arction.WinForms.Charting.Titles.SeriesTitle titleTemp = ((Arction.WinForms.Charting.SeriesXY.ConstantLine)series).m_title;

                                    if (titleAutoPlacement == TitleAutoPlacement.AutoUnlocked ||
                                        titleAutoPlacement == TitleAutoPlacement.AutoLocked)
                                    {
                                        if (titleTemp.m_autoTitle == null)
                                        {
                                            titleTemp.m_autoTitle = new AutoPlacedTitle(
                                                new Arction.RenderingDefinitions.BatchTextDrawItem(series, titleTemp, titleTemp.m_strTitleText, new Arction.RenderingDefinitions.PointFloat(0, 0),
                                                        fontTemp, titleTemp.m_color,
                                                        Alignment.Center, Alignment.Center,
                                                        titleTemp.m_dAngle,
                                                        ref rcTitle
                                                    )
                                                );
                                        }
                                        else
                                        {
                                            titleTemp.m_autoTitle.m_drawItem.m_color = titleTemp.m_color;
                                            titleTemp.m_autoTitle.m_drawItem.m_dAngle = titleTemp.m_dAngle;
                                            titleTemp.m_autoTitle.m_drawItem.m_font = fontTemp;
                                            titleTemp.m_autoTitle.m_drawItem.m_objectRelated = series;
                                            titleTemp.m_autoTitle.m_drawItem.m_strText = titleTemp.m_strTitleText;
                                            titleTemp.m_autoTitle.m_drawItem.m_titleRelated = titleTemp;

                                            if (!titleTemp.m_bLockAutoPosition)
                                            {
                                                titleTemp.m_autoTitle.m_position = new PointDouble2D(double.NaN, double.NaN);
                                                titleTemp.m_autoTitle.m_placementState = null;
                                            }
                                        }
                                        tri = titleTemp.m_autoTitle;
                                    }
                                }

                                // Only auto-unlocked titles are handed over for repositioning;
                                // auto-locked titles have an auto-placed object but are registered
                                // as fixed through their batch item, like manual and custom
                                // titles.
                                if (titleAutoPlacement == TitleAutoPlacement.AutoUnlocked)
                                {
                                    //allow auto-placement to handle repositioning
                                    if (tri != null)
                                    {
                                        this.m_viewXY.m_autoLabelLocator.AddAutoPlacedTitle(tri);
                                    }
                                }
                                else if (batchitem != null)
                                {
                                    this.m_viewXY.m_autoLabelLocator.AddFixedTitle(batchitem);
                                }
                            }
                        }
                        else            //if series is visible
                        {
                            // For a hidden series the title is looked up across all eight
                            // title-bearing types and removed from the locator.
                            Titles.BorderedFilledTitle titleTemp = null;
                            if (series is Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase)
                            {
                                titleTemp = ((Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase)series).m_title;
                            }
                            else if (series is Arction.WinForms.Charting.SeriesXY.BarSeries)
                            {
                                titleTemp = ((Arction.WinForms.Charting.SeriesXY.BarSeries)series).m_title;
                            }
                            else if (series is Arction.WinForms.Charting.SeriesXY.StockSeries)
                            {
                                titleTemp = ((Arction.WinForms.Charting.SeriesXY.StockSeries)series).m_title;
                            }
                            else if (series is Arction.WinForms.Charting.SeriesXY.IntensitySeriesBase)
                            {
                                titleTemp = ((Arction.WinForms.Charting.SeriesXY.IntensitySeriesBase)series).m_title;
                            }
                            else if (series is Arction.WinForms.Charting.SeriesXY.ConstantLine)
                            {
                                titleTemp = ((Arction.WinForms.Charting.SeriesXY.ConstantLine)series).m_title;
                            }
                            else if (series is Arction.WinForms.Charting.SeriesXY.Band)
                            {
                                titleTemp = ((Arction.WinForms.Charting.SeriesXY.Band)series).m_title;
                            }
                            else if (series is Arction.WinForms.Charting.SeriesXY.PolygonSeries)
                            {
                                titleTemp = ((Arction.WinForms.Charting.SeriesXY.PolygonSeries)series).m_title;
                            }
                            else if (series is Arction.WinForms.Charting.SeriesXY.LineCollection)
                            {
                                titleTemp = ((Arction.WinForms.Charting.SeriesXY.LineCollection)series).m_title;
                            }

                            if (titleTemp != null)
                            {
                                this.m_viewXY.m_autoLabelLocator.RemoveTitle(titleTemp);
                            }

                        }   //if series is hidden
                    }
                }
            }

            //----------------------------------------------
            if (m_listBatchTextDrawItems_DefaultLayer.Count > 0)
            {
                // Default-layer items are drawn in one batch under whatever clip is currently set.
                GN.BatchDrawText(m_listBatchTextDrawItems_DefaultLayer);
            }

            // Stack-limited items are drawn one at a time because each needs its own clip: the
            // graph area's X range combined with its series' Y-axis segment.
            if (m_listBatchTextDrawItems_StackedLimited.Count > 0)
            {
                System.Drawing.RectangleF saved = GN.GetGraphSegmentRectangleClip();
                foreach (Arction.RenderingDefinitions.BatchTextDrawItem item in m_listBatchTextDrawItems_StackedLimited)
                {
                    // Items whose related object is not an XY series are skipped in this pass.
                    Arction.WinForms.Charting.SeriesXY.SeriesBaseXY series = item.m_objectRelated as Arction.WinForms.Charting.SeriesXY.SeriesBaseXY;
                    if (series != null)
                    {
                        // Fallback band from the top margin to at minus the bottom margin, used
                        // only when the series has no Y axis.
                        float top = this.m_viewXY.m_iMarginTop;
                        float height = this.at - top - this.m_viewXY.m_iMarginBottom;
                        if (series.m_iGrfYAxis != null)
                        {
                            //limit text to stack-segment
                            series.m_iGrfYAxis.GetGraphSegmentTopAndHeight(out top, out height);
                        }
                        //Limit each text drawing in XY-segment
                        GN.SetGraphSegmentRectangleClip(new RectangleF(
                            this.m_viewXY.GraphAreaRectangle.X,
                            top,
                            this.m_viewXY.GraphAreaRectangle.Width,
                            height));

                        // Items are drawn individually here, so the list's order gives the order
                        // on screen.
                        GN.DrawText(item.m_strText, item.m_pnLocation, item.m_pnAnchor, item.m_font, item.m_color, item.m_dAngle, ref item.m_rectFTextMeasured);
                    }
                }
                //restore
                GN.SetGraphSegmentRectangleClip(saved);
            }

            // Margin-limited items are drawn in one batch clipped to the visible plotting
            // rectangle, with the previous clip restored afterwards.
            if (m_listBatchTextDrawItems_XYGraphSegmentClip.Count > 0)
            {
                System.Drawing.RectangleF saved = GN.GetGraphSegmentRectangleClip();
                GN.SetGraphSegmentRectangleClip(m_viewXY.VisibleUserPlotting_Rectangle);
                GN.BatchDrawText(m_listBatchTextDrawItems_XYGraphSegmentClip);
                GN.SetGraphSegmentRectangleClip(saved);
            }
        }
    }
}
