/*
 * Lays out and draws the titles of XY series for one render pass of the chart.
 * DrawSeriesTitlesText walks every Y axis and the series bound to it. For each visible title it
 * picks a placement mode (series legend, auto placement, locked auto position or margin-aligned)
 * and computes an anchor and a rectangle. It then either queues a text item for drawing or hands
 * the title to m_viewXY.m_autoLabelLocator for automatic placement. Queued items are split into
 * three lists by how they must be clipped; after the loop each list is drawn under its own clip
 * rectangle, and the previous clip is restored. Computed rectangles are written back onto the
 * titles (CurrentRectangle, CurrentTextRectangleCoordinates, CurrentCustomFrame), so later passes
 * and the label locator reuse them.
 */
using MouseHighlightStyle = Arction.Wpf.Charting.MouseOverHighlight;
namespace Arction.Wpf.Charting
{
    #region using

    using Arction.RenderingDefinitions;
    using Arction.Wpf.Charting.Axes;
    using Arction.Wpf.Charting.Titles;
    using Arction.Wpf.Charting.Views;
    using Arction.Wpf.Charting.Views.View3D;
    using Arction.Wpf.Charting.Views.ViewXY;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Threading;
    using System.Windows.Media;
    #endregion

    public sealed partial class LightningChart : System.Windows.Controls.ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        #region Private methods - Title, Legend

        /// <summary>
        /// Returns nothing; its effects are the text drawn through m_rd, the rebuilt
        /// m_viewXY.m_listRotatedTextBatch, the titles and obstacles registered with the auto label
        /// locator, and the rectangles stored on each title. Titles of hidden series are not drawn,
        /// but they still register their rectangle with the locator as fixed obstacles.
        /// </summary>
        private void DrawSeriesTitlesText()
        {
            // Anchor of an Aligned title in control pixels; only assigned inside the Aligned
            // branches, right before being copied into pointDrawTitle.
            float fx, fy;

            // Horizontal alignment
            Alignment enumTextAlignHorizontal = Alignment.Center;
            // Vertical alignment
            Alignment enumTextAlignVertical = Alignment.Center;

            // The anchor and the two alignments are declared outside the loops, so a series whose
            // branch does not set them carries over the values left by the previous series.
            PointFloat pointDrawTitle = new PointFloat(0.0f, 0.0f);

            // Queued items are split by clipping need. LimitOff items are drawn under whatever
            // clip is current, LimitInside items under the graph area m_viewXY.m_rectangleClip,
            // and LimitSegment items one by one under the band of their own Y axis segment.
            List<BatchTextDrawItem> listRotatedTextLimitOff = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> listRotatedTextLimitInside = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> listRotatedTextLimitSegment = new List<BatchTextDrawItem>();

            // currentList is retargeted only in the branches for the six common series types and
            // ConstantLine. Band and PolygonSeries leave it unchanged, which has no effect because
            // their items are never queued (hasLockedPosition).
            List<BatchTextDrawItem> currentList = listRotatedTextLimitOff;

            // The shared batch list is rebuilt from empty on every pass. Only items of titles that
            // are not auto-placed are added to it, near the end of the loop.
            this.m_viewXY.m_listRotatedTextBatch.Clear();
            // With no Y axes the loops do nothing, the three local lists stay empty and none of
            // the draw blocks at the end run.
            if (m_viewXY.m_listYAxes != null)
            {
                foreach (Axes.AxisY axisY in m_viewXY.m_listYAxes)
                {
                    // Series are processed per Y axis so that each one uses the top and height of
                    // its own axis segment. Top/Center/Bottom alignment, locked positions and
                    // segment clipping are all measured against that band.
                    var listSeries = m_viewXY.GetSeriesOfAxisY(axisY);

                    float fGraphSegmentTop, fGraphSegmentHeight;
                    // Both values are in control pixels and are reused for every series of this
                    // axis.
                    axisY.GetGraphSegmentTopAndHeight(out fGraphSegmentTop, out fGraphSegmentHeight);

                    foreach (SeriesXY.SeriesBaseXY serie in listSeries)
                    {
                        BorderedFilledTitle title = null;
                        // Per-series defaults. Band and PolygonSeries titles never change
                        // bLimitToGraphMargins, and a title left null makes the drawing block
                        // below skip the series.
                        bool bLimitToGraphMargins = true;
                        SeriesTitlePlacement titleOverlayBehaviour = SeriesTitlePlacement.None;
                        // A hidden series goes to the else branch near the end of the loop, where
                        // only its title rectangle is handed to the label locator.
                        if (serie.m_bVisible)
                        {
                            // The series is attached to this view on demand before any of its axis
                            // bounds or titles are used.
                            if (!serie.IsAssignedToView(this.m_viewXY))
                            {
                                serie.AssignToView(this.m_viewXY);
                            }

                            // Are series bounded to axis / axis index?
                            if (serie.m_iAssignXAxisIndex >= 0 && serie.m_iAssignYAxisIndex >= 0)
                            {
                                // Is valid axis index
                                if (!m_viewXY.IsValidXAxisIndex(serie)) throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "X", false);
                                // Both indexes are checked before any title work. An out-of-range
                                // index throws ChartException naming "X" or "Y". A negative index
                                // on either axis skips this whole block, so such a series gets no
                                // title and no locator entry.
                                if (!m_viewXY.IsValidYAxisIndex(serie)) throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, "Y", false);

                                // Not able to use limitation when showing title outside of graph margins
                                bool hasLockedPosition = false;

                                // These six series types share SeriesTitle placement against the
                                // margins and the Y segment. Their title is fetched by a type
                                // dispatch, because each type exposes its own m_title field.
                                if (serie is Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase || serie is Arction.Wpf.Charting.SeriesXY.BarSeries || serie is Arction.Wpf.Charting.SeriesXY.StockSeries || serie is Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase || serie is Arction.Wpf.Charting.SeriesXY.LineCollection || serie is Arction.Wpf.Charting.SeriesXY.BlockSeriesBase)
                                {
                                    SeriesTitle titleSeries = null;

                                    if (serie is SeriesXY.PointLineSeriesBase)
                                    {
                                        titleSeries = (serie as SeriesXY.PointLineSeriesBase).m_title;
                                    }
                                    else if (serie is SeriesXY.BarSeries)
                                    {
                                        titleSeries = (serie as SeriesXY.BarSeries).m_title;
                                    }
                                    else if (serie is SeriesXY.StockSeries)
                                    {
                                        titleSeries = (serie as SeriesXY.StockSeries).m_title;
                                    }
                                    else if (serie is SeriesXY.IntensitySeriesBase)
                                    {
                                        titleSeries = (serie as SeriesXY.IntensitySeriesBase).m_title;
                                    }
                                    else if (serie is SeriesXY.LineCollection)
                                    {
                                        titleSeries = (serie as SeriesXY.LineCollection).m_title;
                                    }
                                    else if (serie is SeriesXY.BlockSeriesBase)
                                    {
                                        titleSeries = (serie as SeriesXY.BlockSeriesBase).m_title;
                                    }

                                    // Picks the clipping list before visibility is checked.
                                    // Stack-segment limiting takes precedence over
                                    // m_bLimitInsideGraphMargins; with neither flag set the title
                                    // goes to the unclipped list.
                                    if (serie.m_bLimitYToStackSegment)
                                    {
                                        currentList = listRotatedTextLimitSegment;

                                    }
                                    else if (titleSeries.m_bLimitInsideGraphMargins)
                                    {
                                        currentList = listRotatedTextLimitInside;
                                    }
                                    else
                                    {
                                        currentList = listRotatedTextLimitOff;
                                    }

                                    // A hidden title skips the rest of this series. When auto
                                    // placement is enabled, the data of a PointLineSeriesBase,
                                    // LineCollection or BlockSeriesBase is still reported to the
                                    // locator through the matching update call. BarSeries,
                                    // StockSeries and IntensitySeriesBase are skipped without any
                                    // locator call.
                                    if (!titleSeries.m_bVisible)
                                    {
                                        if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                        {
                                            if (serie is SeriesXY.PointLineSeriesBase)
                                            {
                                                m_viewXY.m_autoLabelLocator.UpdateAutoLabelLocatorForPointLineSeries(serie as SeriesXY.PointLineSeriesBase);
                                            }
                                            else if (serie is SeriesXY.LineCollection)
                                            {
                                                m_viewXY.m_autoLabelLocator.UpdateAutoLabelLocatorForLineCollectionSeries(serie as SeriesXY.LineCollection);
                                            }
                                            else if (serie is SeriesXY.BlockSeriesBase)
                                            {
                                                m_viewXY.m_autoLabelLocator.UpdateAutoLabelLocatorForBlockSeries(serie as SeriesXY.BlockSeriesBase);
                                            }
                                        }
                                        continue;
                                    }

                                    // From here title is non-null and visible, so the drawing
                                    // block below runs for this series.
                                    title = titleSeries;
                                    bLimitToGraphMargins = titleSeries.m_bLimitInsideGraphMargins;

                                    // Placement is chosen in a fixed order. ShowInSeriesLegend
                                    // wins. Otherwise, with the locator enabled, m_bAutoPlacement
                                    // selects LockedAutoPosition or AutoPlacement depending on
                                    // m_bLockAutoPosition, and falls back to Aligned. With the
                                    // locator disabled the mode is always Aligned, even if
                                    // m_bAutoPlacement is set. The Polygon, ConstantLine and Band
                                    // branches repeat the same decision.
                                    if (titleSeries.ShowInSeriesLegend)
                                    {
                                        titleOverlayBehaviour = SeriesTitlePlacement.SeriesLegend;
                                    }
                                    else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                    {
                                        if (titleSeries.m_bAutoPlacement)
                                        {
                                            if (titleSeries.m_bLockAutoPosition)
                                            {
                                                titleOverlayBehaviour = SeriesTitlePlacement.LockedAutoPosition;
                                            }
                                            else
                                            {
                                                titleOverlayBehaviour = SeriesTitlePlacement.AutoPlacement;
                                            }
                                        }
                                        else
                                        {
                                            titleOverlayBehaviour = SeriesTitlePlacement.Aligned;
                                        }
                                    }
                                    else
                                    {
                                        titleOverlayBehaviour = SeriesTitlePlacement.Aligned;
                                    }

                                    // Only Aligned titles compute an anchor here. SeriesLegend and
                                    // LockedAutoPosition anchors are set later, and AutoPlacement
                                    // titles are positioned by the locator.
                                    if (titleOverlayBehaviour == SeriesTitlePlacement.Aligned)
                                    {
                                        // An outer border moves the anchor inward by the border
                                        // width on the edge the title is aligned to. Centered axes
                                        // are not adjusted.
                                        bool bBorderOuter = titleSeries.m_border.m_style == BorderType.Outer;
                                        float fBorderWidth = (float)titleSeries.m_border.m_dWidth;

                                        bLimitToGraphMargins = titleSeries.m_bLimitInsideGraphMargins;

                                        fx = 0.0f;
                                        fy = 0.0f;
                                        // Left alignment anchors one pixel right of the left
                                        // margin and uses Far text alignment. Example: margin 50,
                                        // outer border 2 gives fx = 53 before the offset.
                                        if (titleSeries.m_enumHorizAlign == AlignmentHorizontal.Left)
                                        {
                                            fx = m_viewXY.m_iMarginLeft + 1;
                                            if (bBorderOuter)
                                            {
                                                fx += fBorderWidth;
                                            }

                                            enumTextAlignHorizontal = Alignment.Far;
                                        }
                                        else if (titleSeries.m_enumHorizAlign == AlignmentHorizontal.Center)
                                        {
                                            // Midpoint between the left margin and wtefr minus the
                                            // right margin. Example: margins 50 and 30 with wtefr
                                            // 650 give (50 + 650 - 30) / 2 = 335.
                                            fx = (m_viewXY.m_iMarginLeft + this.wtefr - m_viewXY.m_iMarginRight) / 2;
                                            enumTextAlignHorizontal = Alignment.Center;
                                        }
                                        else
                                        {
                                            // Right alignment anchors one pixel left of wtefr
                                            // minus the right margin and uses Near text alignment,
                                            // the mirror of the Left case.
                                            fx = this.wtefr - m_viewXY.m_iMarginRight - 1;
                                            if (bBorderOuter)
                                            {
                                                fx -= fBorderWidth;
                                            }

                                            enumTextAlignHorizontal = Alignment.Near;
                                        }

                                        // Vertical placement uses this axis's segment rather than
                                        // the whole graph, so titles of stacked axes stay in their
                                        // own band. Top uses Far, Center uses Center and Bottom
                                        // uses Near.
                                        if (titleSeries.m_enumVertAlign == AlignmentVertical.Top)
                                        {
                                            // y inside graph
                                            fy = fGraphSegmentTop;
                                            if (bBorderOuter)
                                            {
                                                fy += fBorderWidth;
                                            }

                                            enumTextAlignVertical = Alignment.Far;
                                        }
                                        else if (titleSeries.m_enumVertAlign == AlignmentVertical.Center)
                                        {
                                            // A PolygonSeries with centered horizontal alignment
                                            // keeps fy at the 0 assigned above instead of the
                                            // segment midpoint.
                                            if (!(serie is SeriesXY.PolygonSeries) || titleSeries.m_enumHorizAlign != AlignmentHorizontal.Center)
                                            {
                                                // Segment midpoint, top plus half the height.
                                                // Example: top 40 and height 200 give (40 + 40 +
                                                // 200) / 2 = 140.
                                                fy = (fGraphSegmentTop + fGraphSegmentTop + fGraphSegmentHeight) / 2;
                                            }

                                            enumTextAlignVertical = Alignment.Center;
                                        }
                                        else
                                        {
                                            // Bottom edge of the segment, moved up by an outer
                                            // border.
                                            fy = fGraphSegmentTop + fGraphSegmentHeight;
                                            if (bBorderOuter)
                                            {
                                                fy -= fBorderWidth;
                                            }

                                            enumTextAlignVertical = Alignment.Near;
                                        }

                                        // The user offset is added last, after the border
                                        // adjustment. Example: anchor (53, 140) with offset (5,
                                        // -10) becomes (58, 130).
                                        fx += titleSeries.m_offset.m_iX;
                                        fy += titleSeries.m_offset.m_iY;

                                        pointDrawTitle = new PointFloat(fx, fy);
                                    }
                                }
                                else if (serie is SeriesXY.PolygonSeries)
                                {
                                    // PolygonSeries titles get a placement mode only: no anchor,
                                    // no clipping list and no queued item. Because of
                                    // hasLockedPosition their stored rectangle is also never
                                    // overwritten below.
                                    hasLockedPosition = true;
                                    titleOverlayBehaviour = SeriesTitlePlacement.None;

                                    PolygonSeriesTitle titlePolygonSeries = (serie as SeriesXY.PolygonSeries).m_title;

                                    // A hidden polygon title is skipped entirely, with no locator
                                    // update.
                                    if (!titlePolygonSeries.m_bVisible)
                                    {
                                        continue;
                                    }

                                    title = titlePolygonSeries;

                                    if (titlePolygonSeries.ShowInSeriesLegend)
                                    {
                                        titleOverlayBehaviour = SeriesTitlePlacement.SeriesLegend;
                                    }
                                    else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                    {
                                        if (titlePolygonSeries.m_bAutoPlacement)
                                        {
                                            if (titlePolygonSeries.m_bLockAutoPosition)
                                            {
                                                titleOverlayBehaviour = SeriesTitlePlacement.LockedAutoPosition;
                                            }
                                            else
                                            {
                                                titleOverlayBehaviour = SeriesTitlePlacement.AutoPlacement;
                                            }
                                        }
                                        else
                                        {
                                            titleOverlayBehaviour = SeriesTitlePlacement.Aligned;
                                        }
                                    }
                                    else
                                    {
                                        titleOverlayBehaviour = SeriesTitlePlacement.Aligned;
                                    }
                                }
                                else if (serie is SeriesXY.ConstantLine)
                                {
                                    // ConstantLine uses the same margin-based X placement as the
                                    // six common types, but Y is anchored at the line's value
                                    // rather than at the segment edges.
                                    SeriesXY.ConstantLine constantLine = serie as SeriesXY.ConstantLine;
                                    SeriesTitle titleSeries = constantLine.m_title;

                                    if (!titleSeries.m_bVisible)
                                    {
                                        continue;
                                    }

                                    // Same clipping-list choice as for the common types: segment
                                    // limiting first, then inside-margins, otherwise unclipped.
                                    if (serie.m_bLimitYToStackSegment)
                                    {
                                        currentList = listRotatedTextLimitSegment;

                                    }
                                    else if (titleSeries.m_bLimitInsideGraphMargins)
                                    {
                                        currentList = listRotatedTextLimitInside;
                                    }
                                    else
                                    {
                                        currentList = listRotatedTextLimitOff;
                                    }

                                    title = titleSeries;
                                    bLimitToGraphMargins = titleSeries.m_bLimitInsideGraphMargins;

                                    if (titleSeries.ShowInSeriesLegend)
                                    {
                                        titleOverlayBehaviour = SeriesTitlePlacement.SeriesLegend;
                                    }
                                    else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                    {
                                        if (titleSeries.m_bAutoPlacement)
                                        {
                                            if (titleSeries.m_bLockAutoPosition)
                                            {
                                                titleOverlayBehaviour = SeriesTitlePlacement.LockedAutoPosition;
                                            }
                                            else
                                            {
                                                titleOverlayBehaviour = SeriesTitlePlacement.AutoPlacement;
                                            }
                                        }
                                        else
                                        {
                                            titleOverlayBehaviour = SeriesTitlePlacement.Aligned;
                                        }
                                    }
                                    else
                                    {
                                        titleOverlayBehaviour = SeriesTitlePlacement.Aligned;
                                    }

                                    // Only the Aligned mode computes an anchor for a ConstantLine
                                    // here. The other modes follow the shared path further down.
                                    if (titleOverlayBehaviour == SeriesTitlePlacement.Aligned)
                                    {
                                        if (titleSeries.m_enumHorizAlign == AlignmentHorizontal.Left)
                                        {
                                            fx = m_viewXY.m_iMarginLeft + 1;
                                            if (titleSeries.m_border.m_style == BorderType.Outer)
                                            {
                                                fx += (float)titleSeries.m_border.m_dWidth;
                                            }

                                            enumTextAlignHorizontal = Alignment.Far;
                                        }
                                        else if (titleSeries.m_enumHorizAlign == AlignmentHorizontal.Center)
                                        {
                                            fx = (m_viewXY.m_iMarginLeft + this.wtefr - m_viewXY.m_iMarginRight) / 2;
                                            enumTextAlignHorizontal = Alignment.Center;
                                        }
                                        else
                                        {
                                            fx = this.wtefr - m_viewXY.m_iMarginRight - 1;
                                            if (titleSeries.m_border.m_style == BorderType.Outer)
                                            {
                                                fx -= (float)titleSeries.m_border.m_dWidth;
                                            }

                                            enumTextAlignHorizontal = Alignment.Near;
                                        }

                                        // The line's value is mapped through its Y axis bounds
                                        // into the current segment and rounded to whole pixels.
                                        // This becomes the vertical anchor for all three vertical
                                        // alignments.
                                        fy = MathRoutines.RoundToInt(constantLine.m_axisValuesBounds.GetCoordinateFromValue(constantLine.m_dValue, fGraphSegmentTop, fGraphSegmentHeight));
                                        // The alignment pairing is the reverse of the segment
                                        // case. Top uses Near and moves the anchor down by an
                                        // outer border; Bottom uses Far and moves it up.
                                        if (titleSeries.m_enumVertAlign == AlignmentVertical.Top)
                                        {
                                            enumTextAlignVertical = Alignment.Near;
                                            if (titleSeries.m_border.m_style == BorderType.Outer)
                                            {
                                                fy += (float)titleSeries.m_border.m_dWidth;
                                            }
                                        }
                                        else if (titleSeries.m_enumVertAlign == AlignmentVertical.Center)
                                        {
                                            enumTextAlignVertical = Alignment.Center;
                                        }
                                        else
                                        {
                                            enumTextAlignVertical = Alignment.Far;
                                            if (titleSeries.m_border.m_style == BorderType.Outer)
                                            {
                                                fy -= (float)titleSeries.m_border.m_dWidth;
                                            }
                                        }

                                        // For a segment-limited line, the title must be measured
                                        // before the visibility test. The text size is computed
                                        // once through wtejf and cached in CurrentRectangle.
                                        if (constantLine.m_bLimitYToStackSegment)
                                        {
                                            SharedFont oParam = title.TitleFont;
                                            if (title.CurrentRectangle == RectangleRD.Empty)
                                            {
                                                title.CurrentRectangle = this.wtejf.Invoke(title.m_strTitleText, oParam);
                                            }

                                            float fHalfOfTitleHeight = title.CurrentRectangle.Height / 2.0f;

                                            // The title is dropped when the line's pixel lies more
                                            // than half a title height outside the segment.
                                            // Example: top 40, height 200 and a 20 px tall title
                                            // keep fy in [30, 250], so fy = 255 is skipped. The
                                            // test uses fy before the user offset is added.
                                            if (fy < fGraphSegmentTop - fHalfOfTitleHeight || fGraphSegmentTop + fGraphSegmentHeight + fHalfOfTitleHeight < fy)
                                            {
                                                // Limit line to segment and do not show title if value is out of segment.
                                                continue;
                                            }
                                        }

                                        // Offset applied after the visibility test, so it shifts
                                        // the text without affecting whether the title is shown.
                                        fx += titleSeries.m_offset.m_iX;
                                        fy += titleSeries.m_offset.m_iY;

                                        pointDrawTitle = new PointFloat(fx, fy);
                                    }
                                }
                                else if (serie is SeriesXY.Band)
                                {
                                    // Band titles, like polygon titles, only get a placement mode.
                                    // hasLockedPosition keeps them out of the drawing lists and
                                    // protects their stored rectangle.
                                    hasLockedPosition = true;

                                    SeriesTitle titleSeries = (serie as SeriesXY.Band).m_title;

                                    if (!titleSeries.m_bVisible)
                                    {
                                        continue;
                                    }
                                    title = titleSeries;

                                    if (titleSeries.ShowInSeriesLegend)
                                    {
                                        titleOverlayBehaviour = SeriesTitlePlacement.SeriesLegend;
                                    }
                                    else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                    {
                                        if (titleSeries.m_bAutoPlacement)
                                        {
                                            if (titleSeries.m_bLockAutoPosition)
                                            {
                                                titleOverlayBehaviour = SeriesTitlePlacement.LockedAutoPosition;
                                            }
                                            else
                                            {
                                                titleOverlayBehaviour = SeriesTitlePlacement.AutoPlacement;
                                            }
                                        }
                                        else
                                        {
                                            titleOverlayBehaviour = SeriesTitlePlacement.Aligned;
                                        }
                                    }
                                    else
                                    {
                                        titleOverlayBehaviour = SeriesTitlePlacement.Aligned;
                                    }
                                }

                                // Is title set to be visible?
                                if (title != null && title.m_bVisible)
                                {
                                    // Skips series of types no branch handled, since title stays
                                    // null for them. In SeriesLegend mode with the locator
                                    // enabled, the title is registered as a fixed obstacle. The
                                    // series data is then reported for the three types that have
                                    // locator update methods.
                                    if (titleOverlayBehaviour == SeriesTitlePlacement.SeriesLegend && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                    {
                                        m_viewXY.m_autoLabelLocator.AddNonMovableObjectRectangle(title);

                                        if (serie is SeriesXY.PointLineSeriesBase)
                                        {
                                            m_viewXY.m_autoLabelLocator.UpdateAutoLabelLocatorForPointLineSeries(serie as SeriesXY.PointLineSeriesBase);
                                        }
                                        else if (serie is SeriesXY.LineCollection)
                                        {
                                            m_viewXY.m_autoLabelLocator.UpdateAutoLabelLocatorForLineCollectionSeries(serie as SeriesXY.LineCollection);
                                        }
                                        else if (serie is SeriesXY.BlockSeriesBase)
                                        {
                                            m_viewXY.m_autoLabelLocator.UpdateAutoLabelLocatorForBlockSeries(serie as SeriesXY.BlockSeriesBase);
                                        }
                                    }

                                    // The text rectangle is measured through wtejf only while
                                    // CurrentRectangle is empty. Later passes reuse the cached
                                    // size.
                                    var oSharedFontTitle = title.TitleFont;
                                    if (title.CurrentRectangle == RectangleRD.Empty)
                                    {
                                        title.CurrentRectangle = this.wtejf.Invoke(title.m_strTitleText,
                                                                                                oSharedFontTitle);
                                    }

                                    // A stored custom frame replaces the current coordinates. For
                                    // non-locked types this is the frame written on the previous
                                    // pass a few steps below.
                                    if (title.CurrentCustomFrame != RectangleRD.Empty)
                                    {
                                        // Overriden by user. //
                                        title.CurrentTextRectangleCoordinates = title.CurrentCustomFrame;
                                    }

                                    // FindSeriesTitlePositionOnSeriesLegend returns the anchor and
                                    // also sets both alignments through ref. Aligned titles keep
                                    // the anchor computed earlier, and AutoPlacement keeps a stale
                                    // value that is never drawn here.
                                    if (titleOverlayBehaviour == SeriesTitlePlacement.SeriesLegend)
                                    {
                                        pointDrawTitle = FindSeriesTitlePositionOnSeriesLegend(title, ref enumTextAlignVertical, ref enumTextAlignHorizontal);
                                    }
                                    else if (titleOverlayBehaviour == SeriesTitlePlacement.LockedAutoPosition)
                                    {
                                        // The locked position is stored in axis values. It is
                                        // converted with the series' X bounds and its Y bounds
                                        // inside this segment, then truncated to whole pixels, and
                                        // the text is centered on it.
                                        pointDrawTitle.X = (int)serie.m_axisXToYBounds.GetCustomValueAsCoordinateFloat(title.m_customPosition.X, false, null);
                                        pointDrawTitle.Y = (int)serie.m_axisValuesBounds.GetCoordinateFromValue(title.m_customPosition.Y, fGraphSegmentTop, fGraphSegmentHeight);
                                        enumTextAlignHorizontal = Alignment.Center;
                                        enumTextAlignVertical = Alignment.Center;
                                    }

                                    // The item copies the anchor and takes the cached size by ref.
                                    // Later changes to pointDrawTitle do not move it.
                                    BatchTextDrawItem item = new BatchTextDrawItem(serie, title, title.m_strTitleText,
                                        new PointFloat(pointDrawTitle.X, pointDrawTitle.Y),
                                        oSharedFontTitle,
                                        title.Color,
                                        enumTextAlignHorizontal, enumTextAlignVertical,
                                        title.m_dAngle, ref title.CurrentRectangle);

                                    // The returned point is treated as the title's center: the
                                    // rectangle is built around it. Example: center (100, 60) with
                                    // an 80 × 20 text gives a rectangle at (60, 50) sized 80 × 20.
                                    PointFloat pointPlaceToDraw = EvaluateInnerPlacementForBatchTextDrawItem(item, this.wtejf);

                                    var rectTitle = new RectangleRD(
                                        pointPlaceToDraw.X - title.CurrentRectangle.Width / 2.0f,
                                        pointPlaceToDraw.Y - title.CurrentRectangle.Height / 2.0f,
                                        title.CurrentRectangle.Width,
                                        title.CurrentRectangle.Height);
                                   
                                    // For non-locked types the rectangle is stored, truncated to
                                    // integers, both as the current coordinates and as the custom
                                    // frame. The next pass therefore starts from it. Band and
                                    // polygon titles keep their previous values.
                                    if (!hasLockedPosition)
                                    {
                                        title.CurrentTextRectangleCoordinates = new RectangleRD((int)rectTitle.Left, (int)rectTitle.Top, (int)rectTitle.Width, (int)rectTitle.Height);
                                        title.CurrentCustomFrame = title.CurrentTextRectangleCoordinates;
                                    }

                                    // Only titles that are not locked types and not auto-placed
                                    // are queued for drawing here. Auto-placed titles are handed
                                    // to the locator through AddTitleV3 instead.
                                    if (!hasLockedPosition && titleOverlayBehaviour != SeriesTitlePlacement.AutoPlacement)
                                    {
                                        m_rd.GetClipRect();

                                        // Clip band for segment-limited titles: the horizontal
                                        // extent of the graph clip combined with the vertical
                                        // extent of this axis segment.
                                        var rectClipSeries = new RectangleRD(m_viewXY.m_rectangleClip.X, fGraphSegmentTop, m_viewXY.m_rectangleClip.Width, fGraphSegmentHeight);

                                        // Limit to segment
                                        if (serie.m_bLimitYToStackSegment)
                                        {
                                            // Segment-limited titles are always constrained, to
                                            // the segment band. Others are constrained to the
                                            // whole graph clip only when bLimitToGraphMargins is
                                            // set.
                                            PutInsideTheControl(rectTitle, new PointFloat(0.5f, 0.5f), title.m_fill, true, rectClipSeries, title.m_dAngle, title.m_border.m_style, (float)title.m_border.m_dWidth, title.m_border.Pen, title.m_border.Pen2, false);
                                        }
                                        else
                                        {
                                            PutInsideTheControl(rectTitle, new PointFloat(0.5f, 0.5f), title.m_fill, bLimitToGraphMargins, m_viewXY.m_rectangleClip, title.m_dAngle, title.m_border.m_style, (float)title.m_border.m_dWidth, title.m_border.Pen, title.m_border.Pen2, false);
                                        }

                                        // While this title is the view's active mouse-over
                                        // component and its highlight style is not None, only the
                                        // queued item's color is swapped. title.Color is left
                                        // unchanged.
                                        if (ReferenceEquals(title, this.m_viewXY.m_mouseOverState.m_componentActiveMouseOver) && title.m_mouseHighlight != MouseHighlightStyle.None)
                                        {
                                            item.m_color = GetActiveMouseColor(title);
                                        }

                                        // Shadow copies are queued ahead of the item itself, in
                                        // the same clipping list.
                                        currentList.AddRange(title.m_shadow.CreateItemOffseted(item));
                                        currentList.Add(item);
                                    }
                                    else
                                    {

                                        // Clearing item keeps Band and polygon titles, and
                                        // auto-placed ones, out of AddTitle and the shared batch
                                        // list below.
                                        item = null;
                                    }

                                    TitleToIntervalUnion titleContainer = null;
                                    // A separate rectangle from the current coordinates is passed
                                    // by ref to the container's item, so the title's own field is
                                    // not handed over.
                                    RectangleRD currentRectangle = new RectangleRD(title.CurrentTextRectangleCoordinates.X, title.CurrentTextRectangleCoordinates.Y, title.CurrentTextRectangleCoordinates.Width, title.CurrentTextRectangleCoordinates.Height);

                                    // Repeats the type dispatch to reach the SeriesTitle. Only
                                    // these six types and ConstantLine get a placement container;
                                    // Band and polygon titles never do.
                                    if (serie is Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase || serie is Arction.Wpf.Charting.SeriesXY.BarSeries || serie is Arction.Wpf.Charting.SeriesXY.StockSeries || serie is Arction.Wpf.Charting.SeriesXY.IntensitySeriesBase || serie is Arction.Wpf.Charting.SeriesXY.LineCollection || serie is Arction.Wpf.Charting.SeriesXY.BlockSeriesBase)
                                    {
                                        SeriesTitle titleSeries = null;

                                        if (serie is SeriesXY.PointLineSeriesBase)
                                        {
                                            titleSeries = (serie as SeriesXY.PointLineSeriesBase).m_title;
                                        }
                                        else if (serie is SeriesXY.BarSeries)
                                        {
                                            titleSeries = (serie as SeriesXY.BarSeries).m_title;
                                        }
                                        else if (serie is SeriesXY.StockSeries)
                                        {
                                            titleSeries = (serie as SeriesXY.StockSeries).m_title;
                                        }
                                        else if (serie is SeriesXY.IntensitySeriesBase)
                                        {
                                            titleSeries = (serie as SeriesXY.IntensitySeriesBase).m_title;
                                        }
                                        else if (serie is SeriesXY.LineCollection)
                                        {
                                            titleSeries = (serie as SeriesXY.LineCollection).m_title;
                                        }
                                        else if (serie is SeriesXY.BlockSeriesBase)
                                        {
                                            titleSeries = (serie as SeriesXY.BlockSeriesBase).m_title;
                                        }

                                        // A container is kept only for AutoPlacement and
                                        // LockedAutoPosition. It is created on first use and then
                                        // reused on every later pass.
                                        if (titleOverlayBehaviour == SeriesTitlePlacement.AutoPlacement || titleOverlayBehaviour == SeriesTitlePlacement.LockedAutoPosition)
                                        {
                                            if (titleSeries.m_oSolidContainer == null)
                                            {
                                                titleSeries.m_oSolidContainer = new TitleToIntervalUnion(
                                                    new BatchTextDrawItem(serie, titleSeries, titleSeries.m_strTitleText,
                                                        new PointFloat(),
                                                        oSharedFontTitle,
                                                        titleSeries.Color,
                                                        Alignment.Center, Alignment.Center, titleSeries.m_dAngle, ref currentRectangle));
                                            }
                                            else
                                            {
                                                // On reuse, the moved item is refreshed from the
                                                // title's current color, angle, font, text and
                                                // owners. A change to any of them is then seen by
                                                // the locator.
                                                titleSeries.m_oSolidContainer.oMovedTextItem.m_color = titleSeries.Color;
                                                titleSeries.m_oSolidContainer.oMovedTextItem.m_dAngle = titleSeries.m_dAngle;
                                                titleSeries.m_oSolidContainer.oMovedTextItem.m_font = oSharedFontTitle;
                                                titleSeries.m_oSolidContainer.oMovedTextItem.m_objectRelated = serie;
                                                titleSeries.m_oSolidContainer.oMovedTextItem.m_strText = titleSeries.m_strTitleText;
                                                titleSeries.m_oSolidContainer.oMovedTextItem.m_titleRelated = titleSeries;

                                                // An unlocked container has its location reset to
                                                // NaN and its rectangle cleared, so a new position
                                                // is searched for. A locked one keeps the location
                                                // found earlier.
                                                if (!titleSeries.m_bLockAutoPosition)
                                                {
                                                    titleSeries.m_oSolidContainer.rectLocation = new PointDouble2D(double.NaN, double.NaN);
                                                    titleSeries.m_oSolidContainer.rectangle = null;
                                                }
                                            }

                                            titleContainer = titleSeries.m_oSolidContainer;
                                        }
                                    }
                                    else if (serie is SeriesXY.ConstantLine)
                                    {
                                        SeriesTitle titleSeries = (serie as SeriesXY.ConstantLine).m_title;

                                        // Same create-or-refresh handling of the placement
                                        // container for a ConstantLine title.
                                        if (titleOverlayBehaviour == SeriesTitlePlacement.AutoPlacement || titleOverlayBehaviour == SeriesTitlePlacement.LockedAutoPosition)
                                        {
                                            if (titleSeries.m_oSolidContainer == null)
                                            {
                                                titleSeries.m_oSolidContainer = new TitleToIntervalUnion(
                                                    new BatchTextDrawItem(serie, titleSeries, titleSeries.m_strTitleText,
                                                        new PointFloat(),
                                                        oSharedFontTitle,
                                                        titleSeries.Color,
                                                        Alignment.Center, Alignment.Center, titleSeries.m_dAngle, ref currentRectangle));
                                            }
                                            else
                                            {
                                                titleSeries.m_oSolidContainer.oMovedTextItem.m_color = titleSeries.Color;
                                                titleSeries.m_oSolidContainer.oMovedTextItem.m_dAngle = titleSeries.m_dAngle;
                                                titleSeries.m_oSolidContainer.oMovedTextItem.m_font = oSharedFontTitle;
                                                titleSeries.m_oSolidContainer.oMovedTextItem.m_objectRelated = serie;
                                                titleSeries.m_oSolidContainer.oMovedTextItem.m_strText = titleSeries.m_strTitleText;
                                                titleSeries.m_oSolidContainer.oMovedTextItem.m_titleRelated = titleSeries;

                                                // As for the other types, only an unlocked container
                                                // loses its previous location and rectangle.
                                                if (!titleSeries.m_bLockAutoPosition)
                                                {
                                                    titleSeries.m_oSolidContainer.rectLocation = new PointDouble2D(double.NaN, double.NaN);
                                                    titleSeries.m_oSolidContainer.rectangle = null;
                                                }
                                            }

                                            titleContainer = titleSeries.m_oSolidContainer;
                                        }
                                    }

                                    // AutoPlacement titles go to the locator as containers through
                                    // AddTitleV3. Every other mode registers its queued item with
                                    // AddTitle and the shared batch list. LockedAutoPosition
                                    // titles take this second path, even though their container
                                    // was prepared above.
                                    if (titleOverlayBehaviour == SeriesTitlePlacement.AutoPlacement)
                                    {
                                        if (titleContainer != null)
                                        {
                                            this.m_viewXY.m_autoLabelLocator.AddTitleV3(titleContainer);
                                        }
                                    }
                                    else
                                    {
                                        if (item != null)
                                        {
                                            this.m_viewXY.m_autoLabelLocator.AddTitle(item);
                                            this.m_viewXY.m_listRotatedTextBatch.Add(item);
                                        }
                                    }

                                }
                            }
                        }
                        else
                        {
                            // Hidden series: the dispatch covers all nine title-bearing types,
                            // including ConstantLine, Band and PolygonSeries.
                            BorderedFilledTitle titleSeries = null;

                            if (serie is SeriesXY.PointLineSeriesBase)
                            {
                                titleSeries = (serie as SeriesXY.PointLineSeriesBase).m_title;
                            }
                            else if (serie is SeriesXY.BarSeries)
                            {
                                titleSeries = (serie as SeriesXY.BarSeries).m_title;
                            }
                            else if (serie is SeriesXY.StockSeries)
                            {
                                titleSeries = (serie as SeriesXY.StockSeries).m_title;
                            }
                            else if (serie is SeriesXY.IntensitySeriesBase)
                            {
                                titleSeries = (serie as SeriesXY.IntensitySeriesBase).m_title;
                            }
                            else if (serie is SeriesXY.ConstantLine)
                            {
                                titleSeries = (serie as SeriesXY.ConstantLine).m_title;
                            }
                            else if (serie is SeriesXY.Band)
                            {
                                titleSeries = (serie as SeriesXY.Band).m_title;
                            }
                            else if (serie is SeriesXY.PolygonSeries)
                            {
                                titleSeries = (serie as SeriesXY.PolygonSeries).m_title;
                            }
                            else if (serie is SeriesXY.LineCollection)
                            {
                                titleSeries = (serie as SeriesXY.LineCollection).m_title;
                            }
                            else if (serie is SeriesXY.BlockSeriesBase)
                            {
                                titleSeries = (serie as SeriesXY.BlockSeriesBase).m_title;
                            }

                            if (titleSeries != null)
                            {
                                // The rectangle is registered as a fixed obstacle whether or not
                                // the title's own visibility flag is set, using whatever
                                // coordinates the title last stored.
                                this.m_viewXY.m_autoLabelLocator.AddNonMovableObjectRectangle(titleSeries);
                            }
                        }
                    }
                }
            }

            // Draw limitOff.
            if (listRotatedTextLimitOff.Count > 0)
            {
                // Unlimited titles are drawn in one batch under the clip rectangle that is current
                // on entry.
                m_rd.DrawRotatedStringBatch(listRotatedTextLimitOff, false);
                listRotatedTextLimitOff.Clear();
            }              

            // Draw limitSegment with clipping region of segment.
            if (listRotatedTextLimitSegment.Count > 0)
            {
                // The clip in force on entry is saved, because each segment item changes it.
                RectangleRD originalClipRect = m_rd.GetClipRect();

                foreach (var textToDraw in listRotatedTextLimitSegment)
                {
                    // Segment-limited items come only from SeriesTitle-based titles, so the cast
                    // succeeds. The series they belong to is read from the title.
                    SeriesXY.SeriesBaseXY targetSeries = (textToDraw.m_titleRelated as SeriesTitle).m_objectRelated;

                    if (targetSeries != null)
                    {
                        // Graph region.
                        float fGraphSegmentTop = m_viewXY.m_iMarginTop;
                        // Fallback band when the series has no Y bounds: the area between the top
                        // margin and wtefq minus the bottom margin.
                        float fGraphSegmentHeight = this.wtefq - fGraphSegmentTop - m_viewXY.m_iMarginBottom;
                        if (targetSeries.m_axisValuesBounds != null)
                        {
                            targetSeries.m_axisValuesBounds.GetGraphSegmentTopAndHeight(out fGraphSegmentTop, out fGraphSegmentHeight);
                        }

                        // Each item is clipped to its own segment band across the graph clip's
                        // width, so it is drawn individually rather than in a batch.
                        m_rd.SetClipRect(new RectangleRD(m_viewXY.m_rectangleClip.X, fGraphSegmentTop, m_viewXY.m_rectangleClip.Width, fGraphSegmentHeight));
                        m_rd.DrawRotatedString(textToDraw);
                    }
                }

                // The clip saved on entry is restored once all segment items are drawn.
                m_rd.SetClipRect(originalClipRect);
                listRotatedTextLimitSegment.Clear();
            }

            // Draw limitInside with clipping region of graph region.
            if (listRotatedTextLimitInside.Count > 0)
            {
                // Titles limited to the graph margins are drawn in one batch under the graph clip,
                // and the previous clip is then restored.
                RectangleRD originalClipRect = m_rd.GetClipRect();
                m_rd.SetClipRect(m_viewXY.m_rectangleClip);
                m_rd.DrawRotatedStringBatch(listRotatedTextLimitInside, false);
                m_rd.SetClipRect(originalClipRect);
                listRotatedTextLimitInside.Clear();
            }
        }

        #endregion
    }
}
