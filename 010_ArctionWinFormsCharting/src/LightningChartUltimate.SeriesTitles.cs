/*
 * Draws the XY view's series titles and the chart's main title through the renderer m_rd, computes
 * the mouse-over highlight colour for a title, and re-runs the automatic title placement. HWC
 * walks every Y axis and each visible series bound to it. For each title it picks a placement mode
 * and a pixel anchor, draws the box fill and border, and queues text items into one of three lists
 * that are drawn at the end under different clip rectangles. Titles keep their measured text size
 * in ICB and their last draw box in QCB between calls, so text is measured only when ICB is empty.
 * Titles in auto-placement modes are handed to m_viewXY.m_autoLabelLocator, and KWC later asks
 * that locator to recompute and draw them. Each method that changes the renderer's clip rectangle
 * reads it first and restores it after drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Titles;
using Arction.WinForms.Charting.Views;

namespace Arction.WinForms.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate
	{
        #region GDIDrawTitles
        /// <summary>
        /// For each visible series of each Y axis, resolves the series' title, chooses its
        /// auto-placement state and anchor, draws its fill and border, and queues its text.
        /// PolygonSeries and Band titles only get their placement data set here and are never
        /// queued. Titles of hidden series are passed to the locator's MJD. Throws ChartException
        /// when a visible series refers to an axis outside m_viewXY's axis collections.
        /// </summary>
        private void HWC()
        {
            // Filled once per Y axis by GetGraphSegmentTopAndHeight and shared by all series of
            // that axis for vertical anchors, stack checks and clip areas.
            float top;
            float height;

            // The alignments and drawRectCenter are declared outside both loops, so a series whose
            // branch does not set them carries over the values left by an earlier series.
            Alignment verticalAlignment = Alignment.Center;
            Alignment horizontalAlignment = Alignment.Center;

            PointFloat drawRectCenter = new PointFloat(0f, 0f);

            // items is drawn under the current clip, titleItemsWithLimits is clipped to
            // m_viewXY.AU, and titleItemsFromStacked is clipped item by item to its own series' Y
            // segment.
            List<BatchTextDrawItem> items = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> titleItemsWithLimits = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> titleItemsFromStacked = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> titleItemsWithLimitsRef;

            // titleItemsWithLimitsRef names the list the current series' title is added to; only
            // the line-type and ConstantLine branches re-point it, and the other branches never
            // add an item.
            titleItemsWithLimitsRef = items;//To avoid variable not assigned compile errors.

            // Runs before the loops; title items are added to m_viewXY.JS near the end of each
            // series iteration.
            ExtensionsClass.FB(m_viewXY.JS);

            // With no Y axis list, no series is visited and the three draw sections at the end
            // find empty lists and draw nothing.
            if (m_viewXY.m_listYAxes != null)
            {
                foreach (AxisY yAxis in m_viewXY.m_listYAxes)
                {
                    // Each series is visited under the axis it belongs to, so top and height here
                    // are that axis' segment.
                    IList<SeriesBaseXY> seriesVisibles = m_viewXY.GetSeriesOfAxisY(yAxis);
                    yAxis.GetGraphSegmentTopAndHeight(out top, out height);

                    foreach (SeriesBaseXY series in seriesVisibles)
                    {
                        Titles.BorderedFilledTitle seriesTitle = null;
                        bool bLimitToGraphMargins = true;

                        if (series.m_bVisible)
                        {
                            // The series is refreshed with YEC when PAE returns false for this
                            // view. Both axis bindings are then checked, and a failure stops the
                            // whole title pass with an exception rather than skipping the series.
                            if (!series.PAE(m_viewXY))
                            {
                                series.YEC(m_viewXY);
                            }

                            if(!m_viewXY.RND(series))
                                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "The used AxisX* property of series doesn't belong to the assigned views ViewXY.AxisXs-collection.", false);

                            if(!m_viewXY.SND(series))
                                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "The used AxisY* property of series doesn't belong to the assigned views ViewXY.AxisYs-collection.", false);

                            // Set only for PolygonSeries and Band. For them m_rectDraw and QCB are
                            // not overwritten, nothing is queued, and IID is not called.
                            bool bDrawTitlesLast = false;

                            // Starts at None. The branches below choose LockedToCorner,
                            // UpdateLockedLabelManualRefTitle, UpdateLabelManualRefTitle or Off. A
                            // series type outside these branches leaves seriesTitle null and is
                            // skipped by the common step.
                            AutoShiftLocalizer.AutoLocatorState startAutoState;
                            startAutoState = AutoShiftLocalizer.AutoLocatorState.None;

                            Font font;

                            // PointLineSeriesBase, BarSeries, StockSeries, IntensitySeriesBase and
                            // LineCollection each expose a SeriesTitle m_title and share one
                            // placement path.
                            if (series is PointLineSeriesBase || series is BarSeries || series is StockSeries || series is IntensitySeriesBase || series is LineCollection)
                            {
                                SeriesTitle seriesSpecificTitle = null;
                                if (series is PointLineSeriesBase) seriesSpecificTitle = ((PointLineSeriesBase)series).m_title;
                                else if (series is BarSeries) seriesSpecificTitle = ((BarSeries)series).m_title;
                                else if (series is StockSeries) seriesSpecificTitle = ((StockSeries)series).m_title;
                                else if (series is IntensitySeriesBase) seriesSpecificTitle = ((IntensitySeriesBase)series).m_title;
                                else if (series is LineCollection) seriesSpecificTitle = ((LineCollection)series).m_title;

                                // A series limited to its stack segment always goes to the
                                // per-segment clipped list, whatever m_bLimitInsideGraphMargins
                                // says. Otherwise that flag chooses between the AU-clipped list
                                // and the unclipped one.
                                if (series.m_bLimitYToStackSegment)
                                {
                                    titleItemsWithLimitsRef = titleItemsFromStacked;
                                }
                                else
                                {
                                    if (seriesSpecificTitle.m_bLimitInsideGraphMargins)
                                        titleItemsWithLimitsRef = titleItemsWithLimits;
                                    else
                                        titleItemsWithLimitsRef = items;
                                }

                                // With a hidden title, the series is skipped at once when auto
                                // placement is off. When it is on, a PointLineSeriesBase or
                                // LineCollection is first passed to JID, and the series is then
                                // skipped as well.
                                if (!seriesSpecificTitle.m_bVisible)
                                {
                                    if (!m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement) continue;

                                    if (series is PointLineSeriesBase)
                                    {
                                        m_viewXY.m_autoLabelLocator.JID(series as PointLineSeriesBase);
                                    }
                                    else if (series is LineCollection)
                                    {
                                        m_viewXY.m_autoLabelLocator.JID(series as LineCollection);
                                    }
                                    continue;
                                }

                                seriesTitle = seriesSpecificTitle;
                                // Used later as the clip flag for FWC when the series is not
                                // stack-limited.
                                bLimitToGraphMargins = seriesSpecificTitle.m_bLimitInsideGraphMargins;

                                // Check if title is locked to a corner
                                if (seriesSpecificTitle.CP)
                                {
                                    startAutoState = AutoShiftLocalizer.AutoLocatorState.LockedToCorner;
                                }
                                else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                {
                                    // Title auto placement with m_bLockAutoPosition gives
                                    // UpdateLockedLabelManualRefTitle, which places the title from
                                    // stored HCB coordinates. Without that lock it gives
                                    // UpdateLabelManualRefTitle, where the title goes to the
                                    // locator via HID and is not drawn here. When the title's own
                                    // auto placement is off, the state is Off.
                                    if (seriesSpecificTitle.m_bAutoPlacement)
                                    {
                                        //Lock position of title
                                        if (seriesSpecificTitle.m_bLockAutoPosition)
                                        {
                                            startAutoState = AutoShiftLocalizer.AutoLocatorState.UpdateLockedLabelManualRefTitle;
                                        }
                                        else
                                        {
                                            //Immediate update the title location for potential rectangle.
                                            startAutoState = AutoShiftLocalizer.AutoLocatorState.UpdateLabelManualRefTitle;
                                        }
                                    }
                                    else
                                    {
                                        startAutoState = AutoShiftLocalizer.AutoLocatorState.Off;
                                    }
                                }
                                else
                                {
                                    startAutoState = AutoShiftLocalizer.AutoLocatorState.Off;
                                }

                                // A manual pixel anchor is computed only in the Off state.
                                // LockedToCorner and UpdateLockedLabelManualRefTitle get their
                                // anchor in the common step, and UpdateLabelManualRefTitle keeps
                                // whatever drawRectCenter already holds.
                                if (startAutoState == AutoShiftLocalizer.AutoLocatorState.Off)
                                {
                                    // With an Outer border, the anchor is moved inward by the
                                    // border width on the aligned side, so the border lands inside
                                    // the margin.
                                    bool borderAdjust = seriesSpecificTitle.m_border.m_style == BorderType.Outer;
                                    float borderWidth = seriesSpecificTitle.m_border.m_fWidth;

                                    bLimitToGraphMargins = seriesSpecificTitle.m_bLimitInsideGraphMargins;

                                    //NOTE : NEW UNITS (IN PIXELS)
                                    float xPixelCoord = 0;
                                    float yPixelCoord = 0;

                                    // Left anchors one pixel inside the left margin and uses
                                    // Alignment.Far. For example, a margin of 50 and an Outer
                                    // border of 2 give x = 53.
                                    if (seriesSpecificTitle.m_enumHorizAlign == AlignmentHorizontal.Left)
                                    {
                                        xPixelCoord = m_viewXY.m_iMarginLeft + 1;

                                        if (borderAdjust)
                                        {
                                            xPixelCoord += borderWidth;
                                        }
                                        horizontalAlignment = Alignment.Far;
                                    }
                                    else if (seriesSpecificTitle.m_enumHorizAlign == AlignmentHorizontal.Center)
                                    {
                                        // The midpoint between the left margin and au minus the
                                        // right margin. For example, (50 + 850 - 30) / 2 = 435.
                                        // Border width is not applied for centred titles.
                                        xPixelCoord = (m_viewXY.m_iMarginLeft + au - m_viewXY.m_iMarginRight) / 2;

                                        horizontalAlignment = Alignment.Center;
                                    }
                                    else
                                    {
                                        // Right anchors one pixel left of au minus the right
                                        // margin and uses Alignment.Near. For example, 850 - 30 -
                                        // 1 - 2 (Outer border) = 817.
                                        xPixelCoord = au - m_viewXY.m_iMarginRight - 1;

                                        if (borderAdjust)
                                        {
                                            xPixelCoord -= borderWidth;
                                        }
                                        horizontalAlignment = Alignment.Near;
                                    }

                                    // Top anchors at the segment top, moved down by an Outer
                                    // border, with Alignment.Far.
                                    if (seriesSpecificTitle.m_enumVertAlign == AlignmentVertical.Top)
                                    {
                                        yPixelCoord = top;

                                        if (borderAdjust)
                                        {
                                            yPixelCoord += borderWidth;
                                        }
                                        verticalAlignment = Alignment.Far;
                                    }
                                    else if (seriesSpecificTitle.m_enumVertAlign == AlignmentVertical.Center)
                                    {
                                        // Gives the segment midpoint, for example (40 + 40 + 300)
                                        // / 2 = 190. For a PolygonSeries with centred horizontal
                                        // alignment, yPixelCoord stays 0.
                                        if (!(series is PolygonSeries) || seriesSpecificTitle.m_enumHorizAlign != AlignmentHorizontal.Center)
                                        {
                                            yPixelCoord = (top + top + height) / 2f;
                                        }
                                        verticalAlignment = Alignment.Center;
                                    }
                                    else
                                    {
                                        // Bottom anchors at the segment bottom, moved up by an
                                        // Outer border, with Alignment.Near. For example, 40 + 300
                                        // - 2 = 338.
                                        yPixelCoord = top + height;

                                        if (borderAdjust)
                                        {
                                            yPixelCoord -= borderWidth;
                                        }

                                        verticalAlignment = Alignment.Near;
                                    }

                                    // The pixel offset is added last, after alignment and border
                                    // adjustment. For example, an offset of (5, -3) moves (435,
                                    // 190) to (440, 187).
                                    xPixelCoord += seriesSpecificTitle.m_offset.m_iX;
                                    yPixelCoord += seriesSpecificTitle.m_offset.m_iY;

                                    drawRectCenter = new PointFloat(xPixelCoord, yPixelCoord);
                                }
                            }
                            else if (series is PolygonSeries)
                            {
                                // Only the auto-placement state is chosen for PolygonSeries. No
                                // list, anchor or alignment is set, because its title is not
                                // queued here.
                                bDrawTitlesLast = true;
                                startAutoState = AutoShiftLocalizer.AutoLocatorState.None;

                                PolygonSeriesTitle poLygonSeriesTitle = (series as PolygonSeries).m_title;

                                // A hidden polygon title skips the series without any call to the
                                // locator, unlike line-type series.
                                if (!poLygonSeriesTitle.m_bVisible)
                                    continue;

                                seriesTitle = poLygonSeriesTitle;

                                if (poLygonSeriesTitle.CP)
                                {
                                    startAutoState = AutoShiftLocalizer.AutoLocatorState.LockedToCorner;
                                }
                                else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                {
                                    if (poLygonSeriesTitle.m_bAutoPlacement)
                                    {
                                        //Lock position of title
                                        if (poLygonSeriesTitle.m_bLockAutoPosition)
                                        {
                                            startAutoState = AutoShiftLocalizer.AutoLocatorState.UpdateLockedLabelManualRefTitle;
                                        }
                                        else
                                        {
                                            //Immediate update the label location for potential rectangle.
                                            startAutoState = AutoShiftLocalizer.AutoLocatorState.UpdateLabelManualRefTitle;
                                        }
                                    }
                                    else
                                    {
                                        startAutoState = AutoShiftLocalizer.AutoLocatorState.Off;
                                    }
                                }
                                else
                                {
                                    startAutoState = AutoShiftLocalizer.AutoLocatorState.Off;
                                }
                            }
                            else if (series is ConstantLine)
                            {
                                // Same list choice and state table as line-type series. Horizontal
                                // placement follows the alignment enum, but the vertical anchor
                                // follows the line's value.
                                ConstantLine line = series as ConstantLine;
                                SeriesTitle constantLineTitle = line.m_title;

                                if (!constantLineTitle.m_bVisible)
                                    continue;

                                if (series.m_bLimitYToStackSegment)
                                    titleItemsWithLimitsRef = titleItemsFromStacked;
                                else if (constantLineTitle.m_bLimitInsideGraphMargins)
                                    titleItemsWithLimitsRef = titleItemsWithLimits;
                                else
                                    titleItemsWithLimitsRef = items;

                                seriesTitle = constantLineTitle;
                                bLimitToGraphMargins = constantLineTitle.m_bLimitInsideGraphMargins;

                                // Check if title is locked to a corner
                                if (constantLineTitle.CP)
                                {
                                    startAutoState = AutoShiftLocalizer.AutoLocatorState.LockedToCorner;
                                }
                                else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                {
                                    if (constantLineTitle.m_bAutoPlacement)
                                    {
                                        //Lock position of title
                                        if (constantLineTitle.m_bLockAutoPosition)
                                        {
                                            startAutoState = AutoShiftLocalizer.AutoLocatorState.UpdateLockedLabelManualRefTitle;
                                        }
                                        else
                                        {
                                            //Immediate update the title location for potential rectangle.
                                            startAutoState = AutoShiftLocalizer.AutoLocatorState.UpdateLabelManualRefTitle;
                                        }
                                    }
                                    else
                                    {
                                        startAutoState = AutoShiftLocalizer.AutoLocatorState.Off;
                                    }
                                }
                                else
                                {
                                    startAutoState = AutoShiftLocalizer.AutoLocatorState.Off;
                                }

                                if (startAutoState == AutoShiftLocalizer.AutoLocatorState.Off)
                                {
                                    //NOTE : NEW UNITS (IN PIXELS)
                                    float xPixelCoord = 0;
                                    float yPixelCoord = 0;

                                    if (constantLineTitle.m_enumHorizAlign == AlignmentHorizontal.Left)
                                    {
                                        xPixelCoord = m_viewXY.m_iMarginLeft + 1;
                                        if (constantLineTitle.m_border.m_style == BorderType.Outer)
                                        {
                                            xPixelCoord += constantLineTitle.m_border.m_fWidth;
                                        }
                                        horizontalAlignment = Alignment.Far;
                                    }
                                    else if (constantLineTitle.m_enumHorizAlign == AlignmentHorizontal.Center)
                                    {
                                        xPixelCoord = (m_viewXY.m_iMarginLeft + au - m_viewXY.m_iMarginRight) / 2;
                                        horizontalAlignment = Alignment.Center;
                                    }
                                    else
                                    {
                                        xPixelCoord = au - m_viewXY.m_iMarginRight - 1;
                                        if (constantLineTitle.m_border.m_style == BorderType.Outer)
                                        {
                                            xPixelCoord -= constantLineTitle.m_border.m_fWidth;
                                        }
                                        horizontalAlignment = Alignment.Near;
                                    }
                                    // The vertical anchor is line.EP.PJE applied to the line's
                                    // m_dValue within this segment's top and height, then rounded
                                    // to a whole pixel.
                                    yPixelCoord = MathRoutines.RoundToInt(line.EP.PJE(line.m_dValue, top, height));

                                    // The vertical mapping is the reverse of line-type series. Top
                                    // uses Alignment.Near and moves down by an Outer border, while
                                    // Bottom uses Alignment.Far and moves up.
                                    if (constantLineTitle.m_enumVertAlign == AlignmentVertical.Top)
                                    {
                                        verticalAlignment = Alignment.Near;
                                        if (constantLineTitle.m_border.m_style == BorderType.Outer)
                                        {
                                            yPixelCoord += constantLineTitle.m_border.m_fWidth;
                                        }
                                    }
                                    else if (constantLineTitle.m_enumVertAlign == AlignmentVertical.Center)
                                    {
                                        verticalAlignment = Alignment.Center;
                                    }
                                    else
                                    {
                                        verticalAlignment = Alignment.Far;
                                        if (constantLineTitle.m_border.m_style == BorderType.Outer)
                                        {
                                            yPixelCoord -= constantLineTitle.m_border.m_fWidth;
                                        }
                                    }

                                    // A stack-limited line whose anchor lies more than half the
                                    // text height outside the segment gets no title. For example,
                                    // with top 100, height 200 and text height 20, y must be
                                    // between 90 and 310.
                                    if (line.m_bLimitYToStackSegment)
                                    {
                                        Font constantlineTitleFont = seriesTitle.m_font;
                                        // The text is measured here because the half height is
                                        // needed before the common measuring step further down.
                                        if (seriesTitle.ICB == RectangleF.Empty)
                                        {
                                            seriesTitle.ICB = BG(seriesTitle.m_strTitleText, constantlineTitleFont);
                                        }
                                        float halfTextHeight = seriesTitle.ICB.Height / 2.0f;
                                        if (yPixelCoord < (top - halfTextHeight) || top + height + halfTextHeight < yPixelCoord)
                                        {
                                            continue;
                                        }
                                    }

                                    xPixelCoord += constantLineTitle.m_offset.m_iX;
                                    yPixelCoord += constantLineTitle.m_offset.m_iY;

                                    drawRectCenter = new PointFloat(xPixelCoord, yPixelCoord);
                                }
                            }
                            else if (series is Band)
                            {
                                // Handled like PolygonSeries: only the state is chosen, and the
                                // title is not queued.
                                bDrawTitlesLast = true;

                                SeriesTitle serieTitle = (series as Band).m_title;

                                if (!serieTitle.m_bVisible)
                                    continue;

                                seriesTitle = serieTitle;

                                if (serieTitle.CP)
                                {
                                    startAutoState = AutoShiftLocalizer.AutoLocatorState.LockedToCorner;
                                }
                                else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                {
                                    if (serieTitle.m_bAutoPlacement)
                                    {
                                        //Lock position of title
                                        if (serieTitle.m_bLockAutoPosition)
                                        {
                                            startAutoState = AutoShiftLocalizer.AutoLocatorState.UpdateLockedLabelManualRefTitle;
                                        }
                                        else
                                        {
                                            //Immediate update the title location for potential rectangle.
                                            startAutoState = AutoShiftLocalizer.AutoLocatorState.UpdateLabelManualRefTitle;
                                        }
                                    }
                                    else
                                    {
                                        startAutoState = AutoShiftLocalizer.AutoLocatorState.Off;
                                    }
                                }
                                else
                                {
                                    startAutoState = AutoShiftLocalizer.AutoLocatorState.Off;
                                }
                            }

                            // Common step for any title selected above. It measures the text,
                            // fixes the anchor, builds the draw item, then draws or hands the
                            // title to the locator.
                            if (seriesTitle != null)
                            {
                                // A corner-locked title is reported through MJD, and a
                                // PointLineSeriesBase or LineCollection also through JID, only
                                // when auto placement is enabled globally.
                                if (startAutoState == AutoShiftLocalizer.AutoLocatorState.LockedToCorner && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                {
                                    m_viewXY.m_autoLabelLocator.MJD(seriesTitle);       // Before auto shift locator is called
                                    if (series is PointLineSeriesBase)
                                    {
                                        m_viewXY.m_autoLabelLocator.JID(series as PointLineSeriesBase);// Before auto shift locator is called
                                    }
                                    else if (series is LineCollection)
                                    {
                                        m_viewXY.m_autoLabelLocator.JID(series as LineCollection);// Before auto shift locator is called
                                    }
                                }

                                font = seriesTitle.m_font;

                                // The measured size stays cached in ICB, so BG runs only while ICB
                                // is empty.
                                if (seriesTitle.ICB == RectangleF.Empty)
                                {
                                    seriesTitle.ICB = BG(seriesTitle.m_strTitleText, font);
                                }

                                // QCB holds the box stored by a previous call. Titles drawn later,
                                // such as PolygonSeries and Band, keep this box as m_rectDraw,
                                // because the update below is skipped for them.
                                if (seriesTitle.QCB != Rectangle.Empty)
                                {
                                    seriesTitle.m_rectDraw = seriesTitle.QCB;
                                }

                                // DXC supplies the anchor for LockedToCorner and may change both
                                // alignments through ref. For UpdateLockedLabelManualRefTitle, the
                                // stored HCB.A and HCB.C are mapped through the series' DP.XMD and
                                // EP.PJE, truncated to int, and the title is centred on that
                                // point.
                                if (startAutoState == AutoShiftLocalizer.AutoLocatorState.LockedToCorner)
                                {
                                    drawRectCenter = DXC(seriesTitle, ref verticalAlignment, ref horizontalAlignment);
                                }
                                else if (startAutoState == AutoShiftLocalizer.AutoLocatorState.UpdateLockedLabelManualRefTitle)
                                {
                                    drawRectCenter.X = (int)(series.DP.XMD(seriesTitle.HCB.A, false));
                                    drawRectCenter.Y = (int)(series.EP.PJE(seriesTitle.HCB.C, top, height));
                                    horizontalAlignment = Alignment.Center;
                                    verticalAlignment = Alignment.Center;
                                }

                                // The item keeps a ref to the title's ICB together with the
                                // anchor, alignments and angle chosen above.
                                BatchTextDrawItem itm = new BatchTextDrawItem(series, seriesTitle, seriesTitle.m_strTitleText,
                                    new PointFloat(drawRectCenter.X, drawRectCenter.Y), font, seriesTitle.m_color,
                                    horizontalAlignment, verticalAlignment, seriesTitle.m_dAngle, ref seriesTitle.ICB);

                                // The box is centred on LQC's point with ICB's size. For example,
                                // a point of (435, 190) with ICB 80×20 gives a box at (395, 180)
                                // sized 80×20.
                                PointFloat cursor_2 = LQC(itm, BG);

                                RectangleF rect = new RectangleF(cursor_2.X - seriesTitle.ICB.Width / 2f,
                                    cursor_2.Y - seriesTitle.ICB.Height / 2f,
                                    seriesTitle.ICB.Width,
                                    seriesTitle.ICB.Height);

                                // The new box is stored in m_rectDraw and also copied to QCB for
                                // the next call, but only for titles not drawn later.
                                if (!bDrawTitlesLast)
                                {
                                    seriesTitle.m_rectDraw = new Rectangle((int)rect.Left, (int)rect.Top, (int)rect.Width, (int)rect.Height);
                                    seriesTitle.QCB = seriesTitle.m_rectDraw;
                                }

                                // Nothing is drawn here for titles drawn later or for titles in
                                // UpdateLabelManualRefTitle, which the locator positions.
                                if (!bDrawTitlesLast && startAutoState != AutoShiftLocalizer.AutoLocatorState.UpdateLabelManualRefTitle)
                                {
                                    RectangleF polygonArea;
                                    // Spans the AU rectangle horizontally and only this axis'
                                    // segment vertically.
                                    polygonArea = new RectangleF(m_viewXY.AU.X, top, m_viewXY.AU.Width, height);

                                    // A stack-limited series always passes true with the segment
                                    // area. Otherwise the title's own margin flag is passed with
                                    // the whole AU rectangle.
                                    if (series.m_bLimitYToStackSegment) //true==stackEnabled
                                    {
                                        FWC(rect, new PointFloat(0.5f, 0.5f),
                                            seriesTitle.m_fill, true, polygonArea, seriesTitle.m_dAngle,
                                            seriesTitle.m_border.m_style, seriesTitle.m_border.m_fWidth, seriesTitle.m_border.m_color1, seriesTitle.m_border.m_color2, false);
                                    }
                                    else
                                    {
                                        FWC(rect, new PointFloat(0.5f, 0.5f),
                                            seriesTitle.m_fill, bLimitToGraphMargins, m_viewXY.AU, seriesTitle.m_dAngle,
                                            seriesTitle.m_border.m_style, seriesTitle.m_border.m_fWidth, seriesTitle.m_border.m_color1, seriesTitle.m_border.m_color2, false);
                                    }

                                    // When this title is m_viewXY.FS.Item and highlighting is
                                    // enabled, the text colour is replaced by JWC's result. FWC
                                    // has already been called with the title's normal fill.
                                    if (seriesTitle == m_viewXY.FS.Item && seriesTitle.m_mouseHighlight != MouseOverHighlight.None)
                                    {
                                        itm.m_color = JWC(seriesTitle);
                                    }

                                    // Shadow items from HFD are added before the text item, so
                                    // they come earlier in the same list.
                                    titleItemsWithLimitsRef.AddRange(seriesTitle.m_shadow.HFD(itm));
                                    titleItemsWithLimitsRef.Add(itm);
                                }
                                else
                                {
                                    // A null item keeps IID and JS registration below from running
                                    // for titles that were not queued.
                                    itm = null;
                                }

                                //Required for the move title functionality
                                AutoShiftLocalizer.ShiftReference titleAutoData = null;

                                // Built from m_rectDraw, which may still be the QCB box, and
                                // passed by ref into a newly created shift reference.
                                System.Drawing.RectangleF cr_rect = new System.Drawing.RectangleF(seriesTitle.m_rectDraw.Location, seriesTitle.m_rectDraw.Size);

                                if (series is PointLineSeriesBase || series is BarSeries || series is StockSeries || series is IntensitySeriesBase || series is LineCollection)
                                {
                                    SeriesTitle bandedTitle = null;
                                    if (series is PointLineSeriesBase) bandedTitle = ((PointLineSeriesBase)series).m_title;
                                    else if (series is BarSeries) bandedTitle = ((BarSeries)series).m_title;
                                    else if (series is StockSeries) bandedTitle = ((StockSeries)series).m_title;
                                    else if (series is IntensitySeriesBase) bandedTitle = ((IntensitySeriesBase)series).m_title;
                                    else if (series is LineCollection) bandedTitle = ((LineCollection)series).m_title;

                                    if (startAutoState == AutoShiftLocalizer.AutoLocatorState.UpdateLabelManualRefTitle ||
                                        startAutoState == AutoShiftLocalizer.AutoLocatorState.UpdateLockedLabelManualRefTitle)
                                    {
                                        // On the first pass, LCB is created around a centred item
                                        // carrying cr_rect. Later passes reuse the same reference
                                        // and refresh colour, angle, font, text and owners.
                                        if (bandedTitle.LCB == null)
                                        {
                                            bandedTitle.LCB =
                                              new AutoShiftLocalizer.ShiftReference(
                                                  new BatchTextDrawItem(series, bandedTitle, bandedTitle.m_strTitleText,
                                                  new PointFloat(), font, bandedTitle.m_color, Alignment.Center,
                                                  Alignment.Center, bandedTitle.m_dAngle, ref cr_rect));
                                        }
                                        else
                                        {
                                            AutoShiftLocalizer.ShiftReference locked = bandedTitle.LCB;

                                            locked.A.m_color = bandedTitle.m_color;
                                            locked.A.m_dAngle = bandedTitle.m_dAngle;
                                            locked.A.m_font = font;
                                            locked.A.m_objectRelated = series;
                                            locked.A.m_strText = bandedTitle.m_strTitleText;
                                            locked.A.m_titleRelated = bandedTitle;
                                            // When the position is not locked, H is reset to NaN
                                            // and J to null, discarding the previous placement
                                            // data.
                                            if (!bandedTitle.m_bLockAutoPosition)
                                            {
                                                locked.H = new PointDouble2D(Double.NaN, Double.NaN);
                                                locked.J = null;
                                            }
                                        }

                                        titleAutoData = bandedTitle.LCB;
                                    }
                                }
                                else if (series is ConstantLine)
                                {
                                    SeriesTitle constLineTitle = (series as ConstantLine).m_title;

                                    if (startAutoState == AutoShiftLocalizer.AutoLocatorState.UpdateLabelManualRefTitle ||
                                        startAutoState == AutoShiftLocalizer.AutoLocatorState.UpdateLockedLabelManualRefTitle)
                                    {
                                        // Same create-or-refresh handling of LCB as for line-type
                                        // titles, applied to the constant line's title.
                                        if (constLineTitle.LCB == null)
                                        {
                                            constLineTitle.LCB =
                                              new AutoShiftLocalizer.ShiftReference(
                                                  new BatchTextDrawItem(series, constLineTitle, constLineTitle.m_strTitleText,
                                                  new PointFloat(), font, constLineTitle.m_color, Alignment.Center,
                                                  Alignment.Center, constLineTitle.m_dAngle, ref cr_rect));
                                        }
                                        else
                                        {
                                            AutoShiftLocalizer.ShiftReference locked = constLineTitle.LCB;

                                            locked.A.m_color = constLineTitle.m_color;
                                            locked.A.m_dAngle = constLineTitle.m_dAngle;
                                            locked.A.m_font = font;
                                            locked.A.m_objectRelated = series;
                                            locked.A.m_strText = constLineTitle.m_strTitleText;
                                            locked.A.m_titleRelated = constLineTitle;
                                            if (!constLineTitle.m_bLockAutoPosition)
                                            {
                                                locked.H = new PointDouble2D(Double.NaN, Double.NaN);
                                                locked.J = null;
                                            }
                                        }

                                        titleAutoData = constLineTitle.LCB;
                                    }
                                }

                                // Unlocked auto-placed titles are passed to the locator through
                                // HID. Titles drawn here are registered through IID and added to
                                // m_viewXY.JS.
                                if (startAutoState == AutoShiftLocalizer.AutoLocatorState.UpdateLabelManualRefTitle)
                                {
                                    if (titleAutoData != null)
                                    {
                                        m_viewXY.m_autoLabelLocator.HID(titleAutoData);
                                    }
                                }
                                else if (itm != null)
                                {
                                    m_viewXY.m_autoLabelLocator.IID(itm);
                                    m_viewXY.JS.Add(itm);
                                }
                            }
                        }
                        else
                        {
                            // Hidden series still have their title passed to MJD, whichever of the
                            // eight series types carries it. Series types without a title do
                            // nothing.
                            Titles.BorderedFilledTitle bandedTitles = null;
                            if (series is PointLineSeriesBase) bandedTitles = ((PointLineSeriesBase)series).m_title;
                            else if (series is BarSeries) bandedTitles = ((BarSeries)series).m_title;
                            else if (series is StockSeries) bandedTitles = ((StockSeries)series).m_title;
                            else if (series is IntensitySeriesBase) bandedTitles = ((IntensitySeriesBase)series).m_title;
                            else if (series is ConstantLine) bandedTitles = ((ConstantLine)series).m_title;
                            else if (series is Band) bandedTitles = ((Band)series).m_title;
                            else if (series is PolygonSeries) bandedTitles = ((PolygonSeries)series).m_title;
                            else if (series is LineCollection) bandedTitles = ((LineCollection)series).m_title;

                            if (bandedTitles != null)
                            {
                                m_viewXY.m_autoLabelLocator.MJD(bandedTitles);
                            }
                        }
                    }
                }
            }

            //Draw titles
            if (items.Count > 0)
            {
                // The unclipped items are drawn in one batch under the caller's clip rectangle.
                m_rd.DrawRotatedStringBatch(items, false);
                ExtensionsClass.FB(items);
            }

            if (titleItemsFromStacked.Count > 0)
            {
                // Each stacked item is drawn alone, clipped to AU horizontally and to its series'
                // Y segment vertically. The saved clip is restored after the loop.
                RectangleF clipRect1 = m_rd.GetClipRect();
                foreach (BatchTextDrawItem bi in titleItemsFromStacked)
                {
                    SeriesBaseXY series = (bi.m_titleRelated as SeriesTitle).M as SeriesBaseXY;
                    if (series != null)
                    {
                        // Fallback when the series has no EP: top margin to at minus bottom
                        // margin. For example, with top 20, at 600 and bottom 40, the height is
                        // 540.
                        float graphTop = m_viewXY.m_iMarginTop;
                        float graphHeight = at - graphTop - m_viewXY.m_iMarginBottom;

                        if (series.EP != null)
                        {
                            series.EP.GetGraphSegmentTopAndHeight(out graphTop, out graphHeight);
                        }

                        m_rd.SetClipRect(new RectangleF(m_viewXY.AU.X, graphTop, m_viewXY.AU.Width, graphHeight));
                        m_rd.DrawRotatedString(bi);
                    }
                }
                m_rd.SetClipRect(clipRect1);
                ExtensionsClass.FB(titleItemsFromStacked);
            }

            if (titleItemsWithLimits.Count > 0)
            {
                // All margin-limited items are drawn in one batch clipped to AU, then the previous
                // clip is restored.
                RectangleF clipRect = m_rd.GetClipRect();
                m_rd.SetClipRect(m_viewXY.AU);
                m_rd.DrawRotatedStringBatch(titleItemsWithLimits, false);
                m_rd.SetClipRect(clipRect);

                ExtensionsClass.FB(titleItemsWithLimits);
            }
        }

        /// <summary>
        /// Draws the chart's main title m_title for the given view without clipping, then restores
        /// the renderer's clip. Nothing happens when the view or renderer is null or the title is
        /// hidden. For a ViewXY, it also stores the title's box centre in axis coordinates in BP.
        /// </summary>
        private void IWC(ViewBase view)
        {
            if (view == null || m_rd == null)
                return;

            // Title not visible - skip the function
            if (m_title == null || !m_title.m_bVisible)
                return;

            if (m_title != null)
            {
                m_title.YEC(this);
            }

            // Save clip rect value
            RectangleF clipRect_Saved = m_rd.GetClipRect();

            m_rd.SetClipRect(RectangleF.Empty);
            // Cleared before drawing, so m_rectDraw reads as empty until the new box is computed
            // below.
            m_title.m_rectDraw = Rectangle.Empty;

            // VFC is called when FS is null, since FS.Item is read further down.
            if (view.FS == null)
                view.VFC();

            // Initialize draw position
            if (UD == null || view == null || m_title == (view.FS.Item as ChartTitle))
                UD = MWC(view, BG);

            //This is the array of text draws for the title.
            List<BatchTextDrawItem> items = new List<BatchTextDrawItem>();

            Font font = m_title.m_font;

            if (m_title.ICB == RectangleF.Empty)
            {
                m_title.ICB = BG(m_title.m_strTitleText, font);
            }
            // UD.F is the anchor. UD.C and UD.A are passed in the horizontal and vertical
            // alignment positions.
            BatchTextDrawItem itm = new BatchTextDrawItem(m_title, m_title, m_title.m_strTitleText,
                UD.F, font, m_title.m_color, UD.C, UD.A, m_title.m_dAngle, ref m_title.ICB);

            PointFloat cursor_pos = LQC(itm, BG);

            // Centred on LQC's point with the cached ICB size, in the same way as the series
            // titles.
            RectangleF rect = new RectangleF(cursor_pos.X - m_title.ICB.Width / 2f,
                cursor_pos.Y - m_title.ICB.Height / 2f,
                m_title.ICB.Width,
                m_title.ICB.Height);

            m_title.m_rectDraw = new Rectangle(new Point((int)rect.Location.X, (int)rect.Location.Y), new Size((int)rect.Size.Width, (int)rect.Size.Height));

            // Called with the limit flag false and an empty area, so the main title's box is not
            // restricted to the plot area.
            FWC(rect, new PointFloat(0.5f, 0.5f), m_title.m_fill, false,
                RectangleF.Empty, m_title.m_dAngle,
                m_title.m_border.m_style, m_title.m_border.m_fWidth, m_title.m_border.m_color1, m_title.m_border.m_color2, false);

            // Shadow & item
            items.AddRange(m_title.m_shadow.HFD(itm));

            // The text item's colour is swapped for JWC's result only after the shadow items have
            // been created from it.
            if (view != null && m_title == (view.FS.Item as ChartTitle) && m_title.m_mouseHighlight != MouseOverHighlight.None)
            {
                itm.m_color = JWC(m_title);
            }

            // Finalise draw item information with 2D-coordinate to be stored along.
            if (view != null && view is Arction.WinForms.Charting.Views.ViewXY.ViewXY)
            {
                Arction.WinForms.Charting.Views.ViewXY.ViewXY view2D = view as Arction.WinForms.Charting.Views.ViewXY.ViewXY;

                double xCoord, yCoord;
                // The title's own axes are used, falling back to the view's first X and Y axes.
                // Without both axes, BP is left unchanged.
                AxisX xAx = m_title.DP;
                AxisY yAx = m_title.EP;

                if (xAx == null && view2D.m_listXAxes != null && view2D.m_listXAxes.Count > 0)
                    xAx = view2D.m_listXAxes[0];

                if (yAx == null && view2D.m_listYAxes != null && view2D.m_listYAxes.Count > 0)
                    yAx = view2D.m_listYAxes[0];

                if (xAx != null && yAx != null)
                {
                    // Converts UD.F plus half the draw box. For example, UD.F.X = 400 and width
                    // 120 give pixel 460. The X value is cast to int and the Y value stays float.
                    xAx.MLE((int)(UD.F.X + (m_title.m_rectDraw.Width / 2f)), out xCoord, false);
                    yAx.MLE(UD.F.Y + (m_title.m_rectDraw.Height / 2.0f), out yCoord);
                    m_title.BP = new PointDouble2D(xCoord, yCoord);
                }
            }

            items.Add(itm);

            //Draw titles
            m_rd.SetClipRect(RectangleF.Empty);

            m_rd.DrawRotatedStringBatch(items, false);

            // The items are created per call, so each one is disposed after drawing.
            foreach (BatchTextDrawItem bitem in items)
            {
                bitem.Dispose();
            }
            // All drawn - restore clip rect:
            m_rd.SetClipRect(clipRect_Saved);
        }

        /// <summary>
        /// Returns the highlight colour for a title under the mouse. Blink returns a gradient step
        /// and increments ar. Otherwise it returns white for greyish colours whose red is within WG
        /// of YI, and an RGB inversion that keeps alpha for all other colours.
        /// </summary>
        internal System.Drawing.Color JWC(Titles.BorderedFilledTitle Title)
        {
            int r = Title.m_color.R;
            int g = Title.m_color.G;
            int b = Title.m_color.B;

            // Blinking
            if (Title.m_mouseHighlight == MouseOverHighlight.Blink)
            {
                // ar is incremented on every Blink call. The colour is CalculateGradient of the
                // title colour with ad and 50.
                ++ar;
                return ExtensionsClass.CalculateGradient(Title.m_color, ad, 50);
            }

            // Determine inverse color
            if (System.Math.Abs(r - g) < 5 && System.Math.Abs(r - b) < 5 && System.Math.Abs(r - YI) < WG)
                return System.Drawing.Color.White;
            else
                return System.Drawing.Color.FromArgb(Title.m_color.A, 255 - r, 255 - g, 255 - b);
        }

        #endregion

        #region GDIUpdateAutoLoc
        /// <summary>
        /// Runs only when series-title auto placement is enabled and the locator's LS holds at
        /// least one entry. It records whether the X axis is scrolling, recalculates the locations,
        /// then calls KJD under an AU clip.
        /// </summary>
        private void KWC(bool X_axis_scrolling)
        {
            if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement == true)
                if (m_viewXY.m_autoLabelLocator.LS.Count > 0)
                {
                    // m_autoShiftState is held at Off during CalculateLocations and restored
                    // afterwards, even when the saved value was already Off.
                    AutoShiftLocalizer.StateEnum evrState = m_autoShiftState;
                    m_autoShiftState = AutoShiftLocalizer.StateEnum.Off;
                    m_viewXY.m_autoLabelLocator.m_bXAxisScrolling = X_axis_scrolling;
                    m_viewXY.m_autoLabelLocator.CalculateLocations();
                    m_autoShiftState = evrState;

                    //To avoid drawing locked title outside graph-area.
                    RectangleF cur_clipRect = m_rd.GetClipRect();
                    m_rd.SetClipRect(m_viewXY.AU);
                    // KJD runs with the clip set to AU, and the caller's clip is put back right
                    // after it.
                    m_viewXY.m_autoLabelLocator.KJD();
                    m_rd.SetClipRect(cur_clipRect);
                }
        }
        #endregion

    }
}
