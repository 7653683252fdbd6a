/*
 * Draws the titles of the XY view's series. It walks each Y axis and the series that belong to it,
 * checks that each series belongs to the view, and works out a placement state for its title. From
 * that state it picks a location, builds batch text items and passes them to the view's auto-label
 * locator. It also keeps a legend-box title item on each title for auto-placed cases. All text
 * drawing waits until every series has been handled. The items are then drawn from three lists,
 * each with its own scissors (clip) rectangle.
 */
using SeriesMouseHighlight = Arction.Wpf.Charting.MouseOverHighlight;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Titles;
using Arction.RenderingDefinitions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	[System.ComponentModel.DefaultProperty("ChartBackground")]
	[Description("Chart control.")]
	public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        #region OnRender

        /// <summary>
        /// Runs one title pass. It reads and writes state on the titles (m_txttiTitleMeasured,
        /// m_rdaDamaged, m_lbitiLegendBoxItem) and on m_viewXY.m_autoLabelLocator. The renderer's
        /// scissors zone is always put back to what it was on entry.
        /// </summary>
        void OnRender()
        {
            #region Initializations

            // These hold the last computed anchors and location for the whole method, not for each
            // series. A later path overwrites only the fields it sets.
            Alignment anchorV = Alignment.Center;
            Alignment anchorH = Alignment.Center;
            PointFloat offsetBeforeAlignment = new PointFloat(0, 0);
            PointFloat pnLocation = new PointFloat(0, 0);

            // Items are sorted by how they must be clipped. listItems uses the current scissors,
            // listItemsInsideGraphMargins is clipped to the graph area, and
            // listItemsLimitedToSegment is clipped to each item's own Y-axis segment.
            List<BatchTextDrawItem> listItems = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> listItemsInsideGraphMargins = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> listItemsLimitedToSegment = new List<BatchTextDrawItem>();

            // Points at whichever of the three lists the current title's batch items go into. It
            // is chosen again for common series types and constant lines.
            List<BatchTextDrawItem> listTarget = listItems;

            #endregion

            #region XY view

            // Y axes are processed in list order, so titles are added to the batch lists in axis
            // order and then in series order within each axis.
            if (m_viewXY.m_listYAxes != null)
            {
                foreach (AxisY y in m_viewXY.m_listYAxes ?? Enumerable.Empty<AxisY>())
                {
                    // Only series returned for this axis are visited. A series whose Y axis is not
                    // in m_listYAxes gets no title here.
                    IList<SeriesBaseXY> listSeriesRelatedToYAxis = m_viewXY.GetSeriesOfAxisY(y);

                    float tempGraphTop, tempGraphHeight;
                    // The segment top and height are read once per axis. They serve as the
                    // vertical frame for custom title positions, the constant-line segment test
                    // and the scissors of segment-limited series.
                    y.GetGraphSegmentTopAndHeight(out tempGraphTop, out tempGraphHeight);

                    foreach (SeriesBaseXY serie in listSeriesRelatedToYAxis)
                    {
                        // Both are reset for each series. titleRelated stays null unless a visible
                        // title is found, and that null check is what gates the rendering block
                        // below. bLimitInsideMargins stays true unless a custom-placed common
                        // series or a constant line sets it from its title.
                        BorderedFilledTitle titleRelated = null;
                        bool bLimitInsideMargins = true;

                        // Visible series get their title processed. Invisible series only have
                        // their title's region removed from the locator in the else branch at the
                        // end.
                        if (serie.m_bVisible)
                        {
                            // If band assignment reports failure, the partial assignment is undone
                            // before the view checks run.
                            if (!serie.AssignYAxisBands(m_viewXY))
                            {
                                serie.UnassignYAxisBands(m_viewXY);
                            }

                            // Throws out of the whole method. Any items already collected in the
                            // three lists are then never drawn, because drawing happens only after
                            // the loops.
                            if (!m_viewXY.CheckIfSimpleSeriesBelongsToView(serie))
                            {
                                throw new ChartException(this,
                                    MessageType.InvalidAxisIndexForSeries,
                                    Strings.SeriesBelongsToChartViewCheck2,
                                    false);
                            }

                            // This is a second check that the series belongs to the view. Like the
                            // check above, it aborts the entire title pass by throwing.
                            if (!m_viewXY.CheckMultipleXYSeriesBelongsToView(serie))
                            {
                                throw new ChartException(this,
                                    MessageType.InvalidAxisIndexForSeries,
                                    Strings.MultipleXYSeriesBelongsToChartViewCheck3,
                                    false);
                            }

                            // Set to true only for polygon series and bands. Their titles still
                            // get measured, a damaged area and locator handling, but they are
                            // never drawn in this method.
                            bool bSkipRendering = false;
                            // AT_NONE stays only when no title branch below assigns a state. A
                            // visible title always gets one of the other four states.
                            AutoLabelPlacementState rendererTitlePlaceState = AutoLabelPlacementState.AT_NONE;

                            #region Get the relevant title

                            #region Common titles for point-line series types

                            // These six series types share one SeriesTitle handling path. Constant
                            // lines, bands and polygon series each have their own branch further
                            // down.
                            if (serie is PointLineSeriesBase
                                || serie is BarSeries
                                || serie is StockSeries
                                || serie is IntensitySeriesBase
                                || serie is LineCollection
                                || serie is BlockSeriesBase)
                            {
                                SeriesTitle title = null;

                                #region Get title of the serie

                                // Each type keeps its title in its own m_title field, so the title
                                // is fetched through a type test. Order matters only in that the
                                // first match wins.
                                if (serie is PointLineSeriesBase)
                                {
                                    title = (serie as PointLineSeriesBase).m_title;
                                }
                                else if (serie is BarSeries)
                                    title = (serie as BarSeries).m_title;
                                else if (serie is StockSeries)
                                    title = (serie as StockSeries).m_title;
                                else if (serie is IntensitySeriesBase)
                                    title = (serie as IntensitySeriesBase).m_title;
                                else if (serie is LineCollection)
                                    title = (serie as LineCollection).m_title;
                                else if (serie is BlockSeriesBase)
                                    title = (serie as BlockSeriesBase).m_title;

                                #endregion

                                #region Select target list

                                // Limiting Y to the stack segment takes priority over the title's
                                // own margin limit. A title with both flags set goes to the
                                // segment list.
                                if (serie.m_bLimitYToStackSegment)
                                    listTarget = listItemsLimitedToSegment;
                                else if (title.m_bLimitInsideGraphMargins)
                                    listTarget = listItemsInsideGraphMargins;
                                else
                                    listTarget = listItems;

                                #endregion

                                #region Hidden title, the serie still occupies its region

                                // A hidden title ends processing for this series, with no batch
                                // item, no legend item and no damaged area update.
                                if (!title.m_bVisible)
                                {
                                    // With auto-placement on, the series itself is still
                                    // registered as a fixed occupied region, so the locator
                                    // accounts for the area the series covers even without its
                                    // title. Only point-line series, line collections and block
                                    // series are registered this way.
                                    if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                    {
                                        if (serie is PointLineSeriesBase)
                                            m_viewXY.m_autoLabelLocator.AddOccupyingRegionOfElementWithFixedPosition(serie as PointLineSeriesBase);
                                        else if (serie is LineCollection)
                                            m_viewXY.m_autoLabelLocator.AddOccupyingRegionOfElementWithFixedPosition(serie as LineCollection);
                                        else if (serie is BlockSeriesBase)
                                            m_viewXY.m_autoLabelLocator.AddOccupyingRegionOfElementWithFixedPosition(serie as BlockSeriesBase);
                                    }
                                    // Moves to the next series of this axis and skips everything
                                    // below, including the legend-box and locator steps.
                                    continue;
                                }

                                #endregion

                                // Marks that a visible title exists. This makes the rendering
                                // block run for this series.
                                titleRelated = title;

                                #region Get title state

                                // State rules: a defined position always wins. Otherwise, with
                                // locator auto-placement enabled, an auto-placed title becomes
                                // AT_TO_BE_LOCKED if locked and AT_TO_BE_REMOVED if not, and a
                                // non-auto title becomes AT_CUSTOM. With locator auto-placement
                                // disabled, the state is always AT_CUSTOM.
                                if (title.m_bUseDefinedPosition)
                                {
                                    rendererTitlePlaceState = AutoLabelPlacementState.AT_DEFINED_POSITION;
                                }
                                else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                {
                                    if (title.m_bAutoPlacement)
                                    {
                                        if (title.m_bLockAutoPosition)
                                        {
                                            rendererTitlePlaceState = AutoLabelPlacementState.AT_TO_BE_LOCKED;
                                        }
                                        else
                                        {
                                            rendererTitlePlaceState = AutoLabelPlacementState.AT_TO_BE_REMOVED;
                                        }
                                    }
                                    else
                                    {
                                        rendererTitlePlaceState = AutoLabelPlacementState.AT_CUSTOM;
                                    }
                                }
                                else
                                {
                                    rendererTitlePlaceState = AutoLabelPlacementState.AT_CUSTOM;
                                }

                                #endregion

                                // Only AT_CUSTOM computes its location here, from the alignment,
                                // the margins and the axis segment. AT_DEFINED_POSITION and
                                // AT_TO_BE_LOCKED get their location later in the rendering block.
                                // AT_TO_BE_REMOVED keeps whatever pnLocation held before.
                                if (rendererTitlePlaceState == AutoLabelPlacementState.AT_CUSTOM)
                                {
                                    #region Calculate location

                                    // An outer border pushes the title inward by the border width,
                                    // so the border stays inside the margin line. Other border
                                    // styles use no inset.
                                    bool bBorder = title.m_border.m_style == BorderType.Outer;
                                    float border = (float)title.m_border.m_dWidth;

                                    // Only this custom path sets the margin limit for common
                                    // series types. For other states the flag keeps its default of
                                    // true when passed to the border drawing.
                                    bLimitInsideMargins = title.m_bLimitInsideGraphMargins;

                                    // Cleared so that both coordinates are recomputed from scratch
                                    // for this title.
                                    offsetBeforeAlignment = new PointFloat(0, 0);

                                    #region Left and Top positions

                                    {
                                        #region Left position for custom rendered title

                                        // Left alignment puts the anchor one pixel inside the left
                                        // margin, plus the border width for an outer border. For
                                        // example, a left margin of 50 and an outer border of 2
                                        // give X = 53.
                                        if (title.m_enumHorizAlign == AlignmentHorizontal.Left)
                                        {
                                            // The +1 keeps the text clear of the margin edge. The
                                            // Right branch mirrors it with -1.
                                            offsetBeforeAlignment.X = m_viewXY.m_iMarginLeft + 1;

                                            if (bBorder)
                                                offsetBeforeAlignment.X += border;

                                            // Set alignment to custom titles
                                            anchorH = Alignment.Far; // do not change
                                        }
                                        #endregion
                                        #region Center position for custom rendered title
                                        else if (title.m_enumHorizAlign == AlignmentHorizontal.Center)
                                        {
                                            // Center is the middle of the area between the
                                            // margins. For example, a left margin of 50, a client
                                            // width of 800 and a right margin of 30 give (50 + 800
                                            // − 30) / 2 = 410.
                                            offsetBeforeAlignment.X = (m_viewXY.m_iMarginLeft + m_iClientAreaWidth - m_viewXY.m_iMarginRight) / 2;

                                            // Set alignment to custom titles
                                            anchorH = Alignment.Center;   // do not change
                                        }
                                        #endregion
                                        #region Right position for custom rendered title
                                        else
                                        {
                                            // Right alignment puts the anchor one pixel inside the
                                            // right margin, less the border width for an outer
                                            // border. With a width of 800, a right margin of 30
                                            // and a border of 2, X = 800 − 30 − 1 − 2 = 767.
                                            offsetBeforeAlignment.X = m_iClientAreaWidth - m_viewXY.m_iMarginRight - 1;

                                            if (bBorder)
                                                offsetBeforeAlignment.X -= border;

                                            // Set alignment to custom titles
                                            anchorH = Alignment.Near; // do not change
                                        }
                                        #endregion

                                        #region Top position for custom rendered title
                                        // The vertical position uses the segment of this axis, not
                                        // the whole graph, so titles of stacked Y axes stay within
                                        // their own band.
                                        if (title.m_enumVertAlign == AlignmentVertical.Top)
                                        {
                                            // Top alignment starts at the segment top. An outer
                                            // border moves it down by the border width.
                                            offsetBeforeAlignment.Y = tempGraphTop;

                                            if (bBorder)
                                                offsetBeforeAlignment.Y += border;

                                            // Set alignment to custom titles
                                            anchorV = Alignment.Far;  // do not change
                                        }
                                        #endregion
                                        #region Middle position for custom rendered title
                                        else if (title.m_enumVertAlign == AlignmentVertical.Center)
                                        {
                                            // Middle alignment uses the segment midpoint. For
                                            // example, a segment top of 100 and a height of 200
                                            // give (100 + 100 + 200) / 2 = 200.
                                            if (!(serie is PolygonSeries) || title.m_enumHorizAlign != AlignmentHorizontal.Center)
                                                offsetBeforeAlignment.Y = (tempGraphTop + tempGraphTop + tempGraphHeight) / 2;

                                            // Set alignment to custom titles
                                            anchorV = Alignment.Center; // do not change
                                        }
                                        #endregion
                                        #region Bottom position for custom rendered title
                                        else
                                        {
                                            // Bottom alignment starts at the segment bottom (top +
                                            // height). An outer border moves it up by the border
                                            // width. A top of 100 and a height of 200 give 300.
                                            offsetBeforeAlignment.Y = tempGraphTop + tempGraphHeight;

                                            if (bBorder)
                                                offsetBeforeAlignment.Y -= border;

                                            // Set alignment to custom titles
                                            anchorV = Alignment.Near;   // do not change
                                        }
                                        #endregion

                                        #region Apply set offset
                                        // The user offset is added after alignment. For example,
                                        // an offset of (5, −3) moves the Center example above from
                                        // (410, 200) to (415, 197).
                                        offsetBeforeAlignment.X += title.m_offset.m_iX;
                                        offsetBeforeAlignment.Y += title.m_offset.m_iY;
                                        #endregion

                                        // pnLocation is only replaced on this custom path. The
                                        // other states set it in the rendering block, or leave it
                                        // untouched.
                                        pnLocation = new PointFloat(offsetBeforeAlignment.X,
                                                                     offsetBeforeAlignment.Y);
                                    }
                                    #endregion

                                    #endregion
                                }
                            }
                            #endregion

                            #region Polygon series title

                            else if (serie is PolygonSeries)
                            {
                                // Polygon series titles are never drawn here. The state is reset
                                // so that a hidden polygon title exits with AT_NONE through the
                                // continue below.
                                bSkipRendering = true;

                                rendererTitlePlaceState = AutoLabelPlacementState.AT_NONE;

                                // PolygonSeries uses its own title type. It gets no target-list
                                // choice, no location computation and no legend-box item, since
                                // the legend code below covers only common types and constant
                                // lines.
                                PolygonSeriesTitle titleCurrent = (serie as PolygonSeries).m_title;

                                // If is visible
                                if (titleCurrent.m_bVisible)
                                {
                                    // The state is worked out with the same rules as for common
                                    // titles. The result matters for the defined-position
                                    // handling, the location choice and which locator call is
                                    // made.
                                    titleRelated = titleCurrent;

                                    #region Get title state

                                    // A defined position wins over auto-placement, exactly as in
                                    // the common-title rules.
                                    if (titleCurrent.m_bUseDefinedPosition)
                                    {
                                        rendererTitlePlaceState = AutoLabelPlacementState.AT_DEFINED_POSITION;
                                    }
                                    else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                    {
                                        if (titleCurrent.m_bAutoPlacement)
                                        {
                                            if (titleCurrent.m_bLockAutoPosition)
                                            {
                                                rendererTitlePlaceState = AutoLabelPlacementState.AT_TO_BE_LOCKED;
                                            }
                                            else
                                            {
                                                rendererTitlePlaceState = AutoLabelPlacementState.AT_TO_BE_REMOVED;
                                            }
                                        }
                                        else
                                        {
                                            rendererTitlePlaceState = AutoLabelPlacementState.AT_CUSTOM;
                                        }
                                    }
                                    else
                                    {
                                        rendererTitlePlaceState = AutoLabelPlacementState.AT_CUSTOM;
                                    }
                                    #endregion
                                }
                                else
                                    continue;
                            }
                            #endregion

                            #region Constant line

                            else if (serie is ConstantLine)
                            {
                                // Constant-line titles follow the line's value on its Y axis
                                // instead of the segment's top, middle or bottom.
                                ConstantLine cLine = serie as ConstantLine;

                                SeriesTitle title = cLine.m_title;

                                // A hidden constant-line title skips to the next series through
                                // the continue at the end of this branch.
                                if (title.m_bVisible)
                                {
                                    #region Select target list

                                    // The target list is chosen by the same priority as for common
                                    // types: the segment limit first, then the title's margin
                                    // limit.
                                    if (serie.m_bLimitYToStackSegment)
                                        listTarget = listItemsLimitedToSegment;
                                    else if (title.m_bLimitInsideGraphMargins)
                                        listTarget = listItemsInsideGraphMargins;
                                    else
                                        listTarget = listItems;

                                    #endregion

                                    titleRelated = title;

                                    // Unlike common series, the margin limit is taken from the
                                    // title in every state, not only AT_CUSTOM.
                                    bLimitInsideMargins = title.m_bLimitInsideGraphMargins;

                                    #region Get title state

                                    if (title.m_bUseDefinedPosition)
                                    {
                                        rendererTitlePlaceState = AutoLabelPlacementState.AT_DEFINED_POSITION;
                                    }
                                    else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                    {
                                        if (title.m_bAutoPlacement)
                                        {
                                            if (title.m_bLockAutoPosition)
                                            {
                                                rendererTitlePlaceState = AutoLabelPlacementState.AT_TO_BE_LOCKED;
                                            }
                                            else
                                            {
                                                rendererTitlePlaceState = AutoLabelPlacementState.AT_TO_BE_REMOVED;
                                            }
                                        }
                                        else
                                        {
                                            rendererTitlePlaceState = AutoLabelPlacementState.AT_CUSTOM;
                                        }
                                    }
                                    else
                                    {
                                        rendererTitlePlaceState = AutoLabelPlacementState.AT_CUSTOM;
                                    }

                                    #endregion

                                    // As with common titles, only AT_CUSTOM computes the location
                                    // here.
                                    if (rendererTitlePlaceState == AutoLabelPlacementState.AT_CUSTOM)
                                    {
                                        #region Left and Top positions

                                        {
                                            #region Left position for custom rendered title
                                            if (title.m_enumHorizAlign == AlignmentHorizontal.Left)
                                            {
                                                // Horizontal placement repeats the common-title
                                                // rules. Left alignment is one pixel inside the left
                                                // margin plus the width of an outer border.
                                                offsetBeforeAlignment.X = m_viewXY.m_iMarginLeft + 1;

                                                if (title.m_border.m_style == BorderType.Outer)
                                                    offsetBeforeAlignment.X += (float)title.m_border.m_dWidth;

                                                // Set alignment to custom titles
                                                anchorH = Alignment.Far; // do not change
                                            }
                                            #endregion
                                            #region Center position for custom rendered title
                                            else if (title.m_enumHorizAlign == AlignmentHorizontal.Center)
                                            {
                                                // The midpoint between the margins, computed the
                                                // same way as for common titles.
                                                offsetBeforeAlignment.X = (m_viewXY.m_iMarginLeft + m_iClientAreaWidth - m_viewXY.m_iMarginRight) / 2;

                                                // Set alignment to custom titles
                                                anchorH = Alignment.Center;  // do not change
                                            }
                                            #endregion
                                            #region Right position for custom rendered title
                                            else
                                            {
                                                // One pixel inside the right margin, less the width
                                                // of an outer border.
                                                offsetBeforeAlignment.X = m_iClientAreaWidth - (float)m_viewXY.m_iMarginRight - 1;

                                                if (title.m_border.m_style == BorderType.Outer)
                                                    offsetBeforeAlignment.X -= (float)title.m_border.m_dWidth;

                                                // Set alignment to custom titles
                                                anchorH = Alignment.Near;   // do not change
                                            }
                                            #endregion

                                            #region Top position for custom rendered title
                                            // Y is the constant value converted to a screen
                                            // position within this axis segment and rounded to a
                                            // whole pixel. For example, a value that maps to 187.6
                                            // gives 188.
                                            offsetBeforeAlignment.Y = MathRoutines.RoundToInt(cLine.m_axisYRelated.ValueToScreen(cLine.m_dValue, tempGraphTop, tempGraphHeight));
                                            if (title.m_enumVertAlign == AlignmentVertical.Top)
                                            {
                                                // The vertical anchors here are the reverse of the
                                                // segment-based titles: Top uses Near and Bottom
                                                // uses Far, relative to the line's Y. An outer
                                                // border shifts the position by its width.
                                                anchorV = Alignment.Near;     // do not change

                                                if (title.m_border.m_style == BorderType.Outer)
                                                    offsetBeforeAlignment.Y += (float)title.m_border.m_dWidth;
                                            }
                                            else if (title.m_enumVertAlign == AlignmentVertical.Center)
                                            {
                                                // Set alignment to custom titles
                                                anchorV = Alignment.Center;  // do not change
                                            }
                                            else
                                            {
                                                // Bottom alignment uses the Far anchor, with the
                                                // outer-border width subtracted from Y.
                                                anchorV = Alignment.Far;  // do not change

                                                if (title.m_border.m_style == BorderType.Outer)
                                                    offsetBeforeAlignment.Y -= (float)title.m_border.m_dWidth;
                                            }
                                            #endregion

                                            #region Skip title outside of the segment

                                            // A segment-limited line title is dropped when the
                                            // line's Y lies more than half a title height outside
                                            // the segment.
                                            if (cLine.m_bLimitYToStackSegment)
                                            {
                                                SharedFont fsSegmentCheck = titleRelated.m_sharedFont;

                                                // The stored measurement is computed and cached only
                                                // when it is still empty. It is measured with the
                                                // title's full font size, not the reduced font used
                                                // for drawing.
                                                if (titleRelated.m_txttiTitleMeasured == RectangleRD.Empty)
                                                    titleRelated.m_txttiTitleMeasured = m_measureText(titleRelated.m_strTitleText, fsSegmentCheck);

                                                float halfTitleHeight = titleRelated.m_txttiTitleMeasured.Height / 2f;

                                                // For example, a segment top of 100, a height of 200
                                                // and a measured height of 20 keep the title only
                                                // for Y from 90 to 310. Y = 320 skips this series.
                                                if (offsetBeforeAlignment.Y < tempGraphTop - halfTitleHeight
                                                    || tempGraphTop + tempGraphHeight + halfTitleHeight < offsetBeforeAlignment.Y)
                                                    continue;
                                            }

                                            #endregion

                                            #region Apply set offset
                                            // The user offset is applied after the segment test,
                                            // so the offset cannot bring a title back that the
                                            // test dropped.
                                            offsetBeforeAlignment.X += title.m_offset.m_iX;
                                            offsetBeforeAlignment.Y += title.m_offset.m_iY;
                                            #endregion

                                            pnLocation = new PointFloat(offsetBeforeAlignment.X,
                                                    offsetBeforeAlignment.Y);
                                        }
                                        #endregion
                                    }
                                }
                                else
                                    continue;
                            }
                            #endregion

                            #region Constant line region

                            else if (serie is Band)
                            {
                                // Bands are handled like polygon series: their titles are measured
                                // and passed to the locator, but never drawn here.
                                bSkipRendering = true;

                                // The local name cLine is reused, but it holds the Band.
                                Band cLine = serie as Band;

                                SeriesTitle title = cLine.m_title;

                                // A hidden band title skips to the next series. A visible one gets
                                // its state by the shared rules and no location here.
                                if (title.m_bVisible)
                                {
                                    titleRelated = title;

                                    #region Get title state

                                    if (title.m_bUseDefinedPosition)
                                    {
                                        rendererTitlePlaceState = AutoLabelPlacementState.AT_DEFINED_POSITION;
                                    }
                                    else if (m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                    {
                                        if (title.m_bAutoPlacement)
                                        {
                                            if (title.m_bLockAutoPosition)
                                            {
                                                rendererTitlePlaceState = AutoLabelPlacementState.AT_TO_BE_LOCKED;
                                            }
                                            else
                                            {
                                                rendererTitlePlaceState = AutoLabelPlacementState.AT_TO_BE_REMOVED;
                                            }
                                        }
                                        else
                                        {
                                            rendererTitlePlaceState = AutoLabelPlacementState.AT_CUSTOM;
                                        }
                                    }
                                    else
                                    {
                                        rendererTitlePlaceState = AutoLabelPlacementState.AT_CUSTOM;
                                    }

                                    #endregion
                                }
                                else
                                    continue;
                            }

                            #endregion
                            #endregion

                            #region Render title, if visible

                            // Entered only when one of the branches above found a visible title.
                            // The visibility check is repeated on titleRelated itself.
                            if (titleRelated != null && titleRelated.m_bVisible)
                            {
                                #region If title has a defined position, the serie occupies its region

                                // A title at a defined position is no longer one of the locator's
                                // own regions. Its series is registered as a fixed region instead,
                                // but only for point-line series, line collections and block
                                // series.
                                if (rendererTitlePlaceState == AutoLabelPlacementState.AT_DEFINED_POSITION
                                    && m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement)
                                {
                                    // Removing first keeps the locator from holding both the
                                    // title's region and the series region for the same element.
                                    m_viewXY.m_autoLabelLocator.RemoveOccupyingRegionOfElement(titleRelated);

                                    if (serie is PointLineSeriesBase)
                                        m_viewXY.m_autoLabelLocator.AddOccupyingRegionOfElementWithFixedPosition(serie as PointLineSeriesBase);
                                    else if (serie is LineCollection)
                                        m_viewXY.m_autoLabelLocator.AddOccupyingRegionOfElementWithFixedPosition(serie as LineCollection);
                                    else if (serie is BlockSeriesBase)
                                        m_viewXY.m_autoLabelLocator.AddOccupyingRegionOfElementWithFixedPosition(serie as BlockSeriesBase);
                                }
                                #endregion

                                #region FontSettings calculations and general settings

                                // Titles are drawn at 90% of their font size. For example, a
                                // 10-point font becomes 9 points.
                                SharedFont fsTitle = new SharedFont(titleRelated.m_sharedFont, titleRelated.m_sharedFont.Size * 0.9f);

                                #endregion

                                #region Temporary m_txttiTitleMeasured
                                // The stored measurement is swapped for one made with the reduced
                                // font while the batch item and damaged area are built. It is put
                                // back after rendering.
                                RectangleRD txttiTitleMeasuredTemp = titleRelated.m_txttiTitleMeasured;

                                // The batch item takes this field by ref, and the damaged
                                // rectangle below is sized from it. Both therefore use the
                                // reduced-font size.
                                titleRelated.m_txttiTitleMeasured = m_measureText(
                                    titleRelated.m_strTitleText,
                                    fsTitle);
                                #endregion

                                #region Determine location

                                // Only two states compute their location here. AT_CUSTOM already
                                // has its location, and AT_TO_BE_REMOVED keeps whatever pnLocation
                                // held.
                                if (rendererTitlePlaceState == AutoLabelPlacementState.AT_DEFINED_POSITION)
                                {
                                    // Returns the location for the defined position. It may also
                                    // change both anchors through ref.
                                    pnLocation = CalcLocationCoordinatesForText_FromMinima(titleRelated,
                                        ref anchorV,
                                        ref anchorH);
                                }
                                else if (rendererTitlePlaceState == AutoLabelPlacementState.AT_TO_BE_LOCKED)
                                {
                                    #region Set location coordinates for alternative auto-placement position

                                    // A locked title is placed at its stored alternative point,
                                    // given in axis values. Each coordinate is converted to screen
                                    // pixels through the series' X and Y axes and truncated to
                                    // whole pixels.
                                    pnLocation.X = (int)serie.m_axisXRelated.ValueToScreen(titleRelated.m_alternativeAutoPlacementPoint.X, false, null);
                                    pnLocation.Y = (int)serie.m_axisYRelated.ValueToScreen(titleRelated.m_alternativeAutoPlacementPoint.Y, tempGraphTop, tempGraphHeight);

                                    // Use center align
                                    anchorH = Alignment.Center;
                                    anchorV = Alignment.Center;
                                    #endregion
                                }

                                #endregion

                                #region Create batch item and damaged area

                                // A batch item is built for every state, even when it will be
                                // discarded. The damaged area and the auto-placement data come
                                // from it.
                                BatchTextDrawItem batchItem = new BatchTextDrawItem(serie, titleRelated, titleRelated.m_strTitleText,
                                    pnLocation,
                                    fsTitle,
                                    titleRelated.m_gpuTitleColor,
                                    anchorH,
                                    anchorV,
                                    titleRelated.m_dAngle,
                                    ref titleRelated.m_txttiTitleMeasured);

                                // Measured again with the reduced font, and stored on the batch
                                // item itself.
                                batchItem.m_rectFTextMeasured = m_measureText(titleRelated.m_strTitleText, fsTitle);

                                // The text's center point comes from the item's anchors, location
                                // and measurement. The title box is then built around it.
                                PointFloat pntCenter = CalcTextCenterPoint(batchItem, m_measureText);

                                // The title box is centered on that point. For example, a center
                                // of (100, 50) with a measured size of 40 × 12 gives a box at (80,
                                // 44), 40 wide and 12 high.
                                RectangleRD rdaCD = new RectangleRD(pntCenter.X - titleRelated.m_txttiTitleMeasured.Width / 2f,
                                    pntCenter.Y - titleRelated.m_txttiTitleMeasured.Height / 2f,
                                    titleRelated.m_txttiTitleMeasured.Width,
                                    titleRelated.m_txttiTitleMeasured.Height);

                                // The damaged area is the same box truncated to whole pixels. With
                                // a center of (100.5, 50.7) and a size of 41 × 12, that gives (80,
                                // 44, 41, 12).
                                titleRelated.m_rdaDamaged = new RectangleRD(
                                    (int)rdaCD.Left,
                                    (int)rdaCD.Top,
                                    (int)rdaCD.Width,
                                    (int)rdaCD.Height);

                                #endregion

                                #region Render title, unless it is processed by auto-placement locator

                                // Drawing is skipped for polygon series and bands, and for titles
                                // the locator will place later. Those titles keep their damaged
                                // area and locator handling but add nothing to the lists.
                                if (!bSkipRendering && rendererTitlePlaceState != AutoLabelPlacementState.AT_TO_BE_REMOVED)
                                {
                                    // The current scissors are saved so that the segment clipping
                                    // applied for the border can be undone after it.
                                    RectangleRD rdain = m_renderer.ScissorsZone_Get();

                                    // For segment-limited series, the border and fill are clipped
                                    // vertically to this axis segment. The width of the current
                                    // scissors is kept.
                                    if (serie.m_bLimitYToStackSegment)
                                    {
                                        // Update current Scissors
                                        m_renderer.ScissorsZone_Set(new RectangleRD(rdain.X, tempGraphTop, rdain.Width, tempGraphHeight));
                                    }

                                    // Draws the title's box, fill and border right away. The text
                                    // itself is only queued and drawn after all series.
                                    FRendererDrawBorderedTitle(
                                        rdaCD,
                                        new PointFloat(0.5f, 0.5f),
                                        titleRelated.m_fill,
                                        bLimitInsideMargins,
                                        m_viewXY.m_rdAxesBoundingBox,
                                        titleRelated.m_dAngle,
                                        titleRelated.m_border.m_style,
                                        (float)titleRelated.m_border.m_dWidth,
                                        titleRelated.m_border.m_gpuColor,
                                        titleRelated.m_border.m_gpuColorInner);

                                    // Update batch color if mouse is over
                                    if (titleRelated == m_viewXY.m_highlight.m_highlightElement && titleRelated.m_mouseHighlight != SeriesMouseHighlight.None)
                                        batchItem.m_color = GetHighlightColorForSerieTitle(titleRelated);

                                    // Puts back the scissors saved above, so that later series and
                                    // the final batch rendering start from the original clip.
                                    if (serie.m_bLimitYToStackSegment)
                                        m_renderer.ScissorsZone_Set(rdain);  // Return to previous

                                    // Shadow items from the title are queued before the text item,
                                    // so they come before it in the batch.
                                    listTarget.AddRange(
                                        titleRelated.m_shadow.Render(batchItem)
                                        );

                                    // The text goes into the list chosen for this title, which
                                    // decides its clipping when the lists are rendered.
                                    listTarget.Add(batchItem);
                                }
                                else
                                {
                                    // A null item keeps the title out of the locator's
                                    // already-rendered list further down.
                                    batchItem = null;
                                }
                                #endregion

                                #region Restore Title's m_txttiTitleMeasured
                                // Restores the full-size measurement, so later code, such as the
                                // constant-line segment check, sees the value from before this
                                // pass.
                                titleRelated.m_txttiTitleMeasured = txttiTitleMeasuredTemp;
                                #endregion

                                #region Create information for LegendBox - Title of serie

                                // Stays null unless the title is auto-placed (to be removed or
                                // locked) and the series is a common type or a constant line.
                                Arction.Wpf.Charting.LegendBoxes.LegendBoxBuilderItemTitle legendBoxItem = null;
                                // A copy of the damaged area is passed by ref into a new
                                // legend-box text item. The title's own m_rdaDamaged is not tied
                                // to it.
                                RectangleRD rdaDamaged = new RectangleRD(titleRelated.m_rdaDamaged.Location, titleRelated.m_rdaDamaged.Size);

                                // The same six types as the common-title branch. Polygon series
                                // and bands never get a legend-box item here.
                                if (serie is PointLineSeriesBase || serie is BarSeries || serie is StockSeries || serie is IntensitySeriesBase || serie is LineCollection || serie is BlockSeriesBase)
                                {
                                    SeriesTitle title = null;

                                    #region Get title of the serie
                                    if (serie is PointLineSeriesBase)
                                    {
                                        title = (serie as PointLineSeriesBase).m_title;
                                    }
                                    else if (serie is BarSeries)
                                        title = (serie as BarSeries).m_title;
                                    else if (serie is StockSeries)
                                        title = (serie as StockSeries).m_title;
                                    else if (serie is IntensitySeriesBase)
                                        title = (serie as IntensitySeriesBase).m_title;
                                    else if (serie is LineCollection)
                                        title = (serie as LineCollection).m_title;
                                    else if (serie is BlockSeriesBase)
                                        title = (serie as BlockSeriesBase).m_title;
                                    #endregion

                                    // Legend-box items are made only for auto-placed titles.
                                    // Custom and defined-position titles leave legendBoxItem null.
                                    if (rendererTitlePlaceState == AutoLabelPlacementState.AT_TO_BE_REMOVED
                                        || rendererTitlePlaceState == AutoLabelPlacementState.AT_TO_BE_LOCKED)
                                    {
                                        // The legend-box item is created once per title and reused
                                        // after that. Its position starts empty (a default point)
                                        // and it is centered on both axes.
                                        if (title.m_lbitiLegendBoxItem == null)
                                        {
                                            title.m_lbitiLegendBoxItem = new Arction.Wpf.Charting.LegendBoxes.LegendBoxBuilderItemTitle(
                                                new BatchTextDrawItem(serie, title, title.m_strTitleText,
                                                    new PointFloat(),
                                                    fsTitle,
                                                    title.m_gpuTitleColor,
                                                    Alignment.Center,
                                                    Alignment.Center,
                                                    title.m_dAngle,
                                                    ref rdaDamaged));
                                        }
                                        else
                                        {
                                            // Recalculation for later use
                                            title.m_lbitiLegendBoxItem.m_biTextAndStyle.m_color = title.m_gpuTitleColor;
                                            title.m_lbitiLegendBoxItem.m_biTextAndStyle.m_dAngle = title.m_dAngle;
                                            title.m_lbitiLegendBoxItem.m_biTextAndStyle.m_font = fsTitle;
                                            title.m_lbitiLegendBoxItem.m_biTextAndStyle.m_objectRelated = serie;
                                            title.m_lbitiLegendBoxItem.m_biTextAndStyle.m_strText = title.m_strTitleText;
                                            title.m_lbitiLegendBoxItem.m_biTextAndStyle.m_titleRelated = title;

                                            if (!title.m_bLockAutoPosition)
                                            {
                                                // An unlocked title drops its stored position (set
                                                // to NaN) and m_titleAszt. A locked title keeps
                                                // both.
                                                title.m_lbitiLegendBoxItem.m_ptf = new PointDouble2D(double.NaN, double.NaN);
                                                title.m_lbitiLegendBoxItem.m_titleAszt = null;
                                            }
                                        }

                                        // The title's own cached item is used. Each later pass
                                        // updates this same object instead of making a new one.
                                        legendBoxItem = title.m_lbitiLegendBoxItem;
                                    }
                                }
                                else if (serie is ConstantLine)
                                {
                                    // Constant lines get the same legend-box handling as the
                                    // common types, using their own title.
                                    SeriesTitle title = (serie as ConstantLine).m_title;

                                    // As above, only the auto-placed states create or refresh the
                                    // legend-box item.
                                    if (rendererTitlePlaceState == AutoLabelPlacementState.AT_TO_BE_REMOVED
                                        || rendererTitlePlaceState == AutoLabelPlacementState.AT_TO_BE_LOCKED)
                                    {
                                        if (title.m_lbitiLegendBoxItem == null)
                                        {
                                            title.m_lbitiLegendBoxItem = new Arction.Wpf.Charting.LegendBoxes.LegendBoxBuilderItemTitle(
                                                new BatchTextDrawItem(serie, title, title.m_strTitleText,
                                                    new PointFloat(),
                                                    fsTitle,
                                                    title.m_gpuTitleColor,
                                                    Alignment.Center,
                                                    Alignment.Center,
                                                    title.m_dAngle,
                                                    ref rdaDamaged));
                                        }
                                        else
                                        {
                                            // Recalculation for later use
                                            title.m_lbitiLegendBoxItem.m_biTextAndStyle.m_color = title.m_gpuTitleColor;
                                            title.m_lbitiLegendBoxItem.m_biTextAndStyle.m_dAngle = title.m_dAngle;
                                            title.m_lbitiLegendBoxItem.m_biTextAndStyle.m_font = fsTitle;
                                            title.m_lbitiLegendBoxItem.m_biTextAndStyle.m_objectRelated = serie;
                                            title.m_lbitiLegendBoxItem.m_biTextAndStyle.m_strText = title.m_strTitleText;
                                            title.m_lbitiLegendBoxItem.m_biTextAndStyle.m_titleRelated = title;

                                            if (!title.m_bLockAutoPosition)
                                            {
                                                title.m_lbitiLegendBoxItem.m_ptf = new PointDouble2D(double.NaN, double.NaN);
                                                title.m_lbitiLegendBoxItem.m_titleAszt = null;
                                            }
                                        }

                                        legendBoxItem = title.m_lbitiLegendBoxItem;
                                    }
                                }
                                #endregion

                                #region Pass title to auto-placement locator

                                // Titles left to the locator are handed over through their
                                // legend-box item. Polygon series and bands have none, so nothing
                                // is added for them in this state.
                                if (rendererTitlePlaceState == AutoLabelPlacementState.AT_TO_BE_REMOVED)
                                {
                                    // The item is queued only when one exists. Nothing here draws
                                    // it.
                                    if (legendBoxItem != null)
                                        m_viewXY.m_autoLabelLocator.AddItemForAutoPlacement(legendBoxItem);
                                }
                                else if (batchItem != null)
                                {
                                    // A title drawn in this pass is registered as already placed.
                                    // Titles with a null batch item (skipped types or
                                    // AT_TO_BE_REMOVED) are not added.
                                    m_viewXY.m_autoLabelLocator.AddAlreadyRenderItemToList(batchItem);
                                }
                                #endregion
                            }
                            #endregion
                        }
                        else
                        {
                            // Series is not visible, remove its title from locator
                            BorderedFilledTitle titleExcluded = null;

                            // Covers all nine title-bearing series types, including polygon series
                            // and bands, so any hidden series frees its title's region in the
                            // locator.
                            if (serie is PointLineSeriesBase)
                            {
                                titleExcluded = (serie as PointLineSeriesBase).m_title;
                            }
                            else if (serie is BarSeries)
                                titleExcluded = (serie as BarSeries).m_title;
                            else if (serie is StockSeries)
                                titleExcluded = (serie as StockSeries).m_title;
                            else if (serie is IntensitySeriesBase)
                                titleExcluded = (serie as IntensitySeriesBase).m_title;
                            else if (serie is ConstantLine)
                                titleExcluded = (serie as ConstantLine).m_title;
                            else if (serie is Band)
                                titleExcluded = (serie as Band).m_title;
                            else if (serie is PolygonSeries)
                                titleExcluded = (serie as PolygonSeries).m_title;
                            else if (serie is LineCollection)
                                titleExcluded = (serie as LineCollection).m_title;
                            else if (serie is BlockSeriesBase)
                                titleExcluded = (serie as BlockSeriesBase).m_title;

                            // Series of other types have no title here, so nothing is removed for
                            // them.
                            if (titleExcluded != null)
                            {
                                m_viewXY.m_autoLabelLocator.RemoveOccupyingRegionOfElement(titleExcluded);
                            }
                        }
                    }
                }
            }
            #endregion

            #region Process general items

            // General titles are drawn in one batch under whatever scissors are current on entry.
            if (listItems.Count > 0)
            {
                m_renderer.RenderTextBatch(listItems);
            }
            #endregion

            #region Process items limited to assigned segment

            // Segment-limited titles are drawn one by one, because each may need a different clip
            // rectangle.
            if (listItemsLimitedToSegment.Count > 0)
            {
                RectangleRD rdaC = m_renderer.ScissorsZone_Get();

                // Shadow items added for these titles are in this list too. Each is clipped
                // through its related series.
                foreach (BatchTextDrawItem btdi in listItemsLimitedToSegment)
                {
                    SeriesBaseXY sbxySerieRelative = btdi.m_objectRelated as SeriesBaseXY;

                    if (sbxySerieRelative != null)
                    {
                        // If the series has no Y axis, the clip falls back to the whole graph
                        // height between the top and bottom margins.
                        float graphTop = m_viewXY.m_iMarginTop;
                        // For example, a client height of 600, a top margin of 40 and a bottom
                        // margin of 60 give a top of 40 and a height of 500.
                        float graphHeight = m_iClientAreaHeight - (float)graphTop - m_viewXY.m_iMarginBottom;

                        // With a Y axis, its segment top and height replace the margin-based
                        // fallback.
                        if (sbxySerieRelative.m_axisYRelated != null)
                        {
                            sbxySerieRelative.m_axisYRelated.GetGraphSegmentTopAndHeight(out graphTop, out graphHeight);
                        }

                        // The clip uses the full axes bounding box horizontally and only the
                        // segment vertically, so the text is cut at the segment's top and bottom.
                        m_renderer.ScissorsZone_Set(new RectangleRD(m_viewXY.m_rdAxesBoundingBox.X,
                                                                graphTop,
                                                                m_viewXY.m_rdAxesBoundingBox.Width,
                                                                graphHeight));

                        m_renderer.DrawText(btdi.m_strText,
                            btdi.m_pnLocation, btdi.m_pnAnchor,
                            btdi.m_font,
                            btdi.m_color,
                            btdi.m_dAngle, ref btdi.m_rectFTextMeasured);
                    }
                }

                // Restores the scissors saved before the loop, so the next group starts from the
                // original clip.
                m_renderer.ScissorsZone_Set(rdaC);
            }
            #endregion

            #region Process items inside Graph Margins

            // Titles limited to the graph margins are drawn in one batch, clipped to the graph
            // area.
            if (listItemsInsideGraphMargins.Count > 0)
            {
                RectangleRD rdaC = m_renderer.ScissorsZone_Get();

                // Every item in this list shares the same clip, so one scissors change is enough
                // for the whole batch.
                m_renderer.ScissorsZone_Set(m_viewXY.m_rdAreaGraphs);
                m_renderer.RenderTextBatch(listItemsInsideGraphMargins);

                // Restores the clip that was current before this group, leaving the renderer's
                // scissors as they were on entry.
                m_renderer.ScissorsZone_Set(rdaC);
            }
            #endregion
        }

        #endregion

    }
}
