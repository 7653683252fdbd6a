/*
 * Routes one mouse move over an XY view to its interactive items in a fixed priority order. The
 * first item whose HandleMouseMoveAction returns true ends the search, so every item checked later
 * never sees that move. RUB.Item holds the item that currently owns the mouse, and the local
 * prioritizedMouseItemBase records it so later passes skip it. While no zoom or pan is running,
 * the order is: the owner, front annotations, the chart title, scrollbars, legend boxes, the
 * surveyor annotation, axes, annotations behind series, group titles, axis titles and units, front
 * cursors and event markers. After that come the zoom-rectangle or pan update, then overlapping
 * series, behind cursors, annotations behind axes and maps.
 */
namespace Arction.Wpf.Charting.Views.ViewXY
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Input;

    using Arction.Wpf.Charting.Annotations;
    using Arction.Wpf.Charting.Axes;
    using Arction.Wpf.Charting.EventMarkers;
    using Arction.Wpf.Charting.Maps;
    using Arction.Wpf.Charting.SeriesXY;
    using Arction.Wpf.Charting.Titles;
    using Arction.Wpf.Charting.Views;

    public partial class ViewXY : View2D
    {
        #region Methods

        /// <summary>
        /// Returns true once an item reports that it handled the move, or after a zoom-rectangle or
        /// pan update. Otherwise it returns false for a repeated position or a missing renderer, or
        /// VLE's result from the map pass at the end. Each early return leaves all lower-priority
        /// items untouched for this move, so moving a block changes which items can win.
        /// </summary>
        protected override bool MouseMoved(MouseEventArgs eventArguments, MouseEventType eventType, LightningChart chart)
        {
            // Without the chart or its renderer m_rd, which builds the zoom draw data below,
            // nothing can be handled, so the move is reported unhandled before the base class
            // runs.
            if (m_chart == null || m_chart.m_rd == null)
                return false;
            // The base class handles the move first, but its return value is ignored; only this
            // view's passes decide the result.
            base.MouseMoved(eventArguments, eventType, chart);
            // Most handlers below receive this flag so that an item can drop its mouse-over state
            // when the pointer is no longer over the graph. The annotation passes at the top are
            // the exception and always pass false.
            bool bMouseExit = !m_bMouseIsOverGraph;
            // The position comes from the chart's temporary mouse fields rather than from
            // eventArguments; every hit test, drag move and zoom or pan calculation below uses
            // these two values.
            int iX = chart.ms_iTmpMouseX;
            int iY = chart.ms_iTmpMouseY;

            // A repeated event at the same position is ignored, so no handler runs and no state
            // changes; the caller sees false.
            if (MoveOnSameCoordinate(iX, iY))
            {
                return false;
            }

            // Set to the item that already owns the mouse when that item is in an active state.
            // Later passes compare against it so the owner is not offered the same move twice, and
            // the series pass counts it as hit without calling it again.
            MouseItemBase prioritizedMouseItemBase = null;
            // Read once and reused by all three annotation passes, which scan from this count down
            // to index zero.
            int seqCount = m_chart.m_listAnnotations.Count;

            // Item hit testing runs only while no view zoom or pan is in progress. During a
            // zoom-rectangle or pan drag this whole block is skipped and the move goes straight to
            // the zoom/pan region below.
            if (ZoomPanState == ZoomPanStates.None)
            {
                // When nothing owns the mouse and the left button is down, the chart manager's top
                // series is adopted as the owner, so a press that began over it keeps driving that
                // series on this and later moves.
                if (RUB.Item == null && m_chart.ChartManager != null)
                {
                    SeriesBaseXY topSeries = m_chart.ChartManager.TopSeries;
                    if (eventArguments.LeftButton == System.Windows.Input.MouseButtonState.Pressed && topSeries != null)
                        RUB.Item = topSeries;
                }


                // The owner is offered the move first, but only while it is in an active state,
                // meaning any state other than IdleMouseOver, Idle or Release, such as Drag.
                if (RUB.Item is MouseItemBase)
                {
                    MouseItemBase objMouseItemBase = RUB.Item as MouseItemBase;
                    if (objMouseItemBase.MouseState != MouseItemBase.ObjectMouseState.IdleMouseOver &&
                        objMouseItemBase.MouseState != MouseItemBase.ObjectMouseState.Idle &&
                        objMouseItemBase.MouseState != MouseItemBase.ObjectMouseState.Release)
                    {
                        // Recorded before the call, so the later passes skip this item even if it
                        // declines the move.
                        prioritizedMouseItemBase = objMouseItemBase;
                        // If the owner handles the move, the method always returns true below,
                        // whatever the owner's type, so no other item or view is offered this
                        // move.
                        if (HandleMouseMoveAction(eventArguments, bMouseExit, objMouseItemBase))
                        {
                            // Do not allow changes in other views or graphs if history mouse item is returned.
                            if (RUB.Item is SeriesBaseXY)
                            {
                                SeriesBaseXY objSeriesXY = RUB.Item as SeriesBaseXY;
                                // EDC is set only while the owning series is being dragged and is
                                // cleared in any other state, so it tracks the current drag on
                                // every move.
                                if (objSeriesXY.MouseState == MouseItemBase.ObjectMouseState.Drag)
                                    EDC = objSeriesXY;
                                else
                                    EDC = null;

                                if (m_chart.m_chartManager != null && EDC != null)
                                {
                                    // A dragged series, when a chart manager exists, is moved by
                                    // the manager to the current pixel point, and the method
                                    // returns before any start or end notification is sent for
                                    // this move.
                                    m_chart.m_chartManager.HandleSeriesDragMove(m_chart, this, objSeriesXY, new Arction.RenderingDefinitions.PointInt(iX, iY));
                                    return true;
                                }
                                else
                                {
                                    // With no drag in progress, the start notification is tried
                                    // first; when it reports false, the end notification is sent
                                    // for the same move.
                                    if (!StartMouseActionNotification(eventArguments, eventType, bMouseExit))
                                    {
                                        EndMouseActionNotification(eventArguments, eventType, bMouseExit);
                                    }
                                }
                            }
                            else if (RUB.Item is AxisXYBase)
                            {
                                // Check if maps need redraw...

                                AxisXYBase axisXY = RUB.Item as AxisXYBase;
                                // An axis zoom by mouse forces the map to redraw and stops layered
                                // drawing for linear axes. For any other scale type, layered
                                // drawing stays on only while the minimum is at or below
                                // m_dZeroLogClamp. For example, a minimum of 1e-9 with a clamp of
                                // 1e-6 gives true, and a minimum of 10 gives false.
                                if (axisXY.AxisMouseState == AxisXYBase.AxisMouseStates.Zoom)
                                {
                                    if (m_map != null)
                                        m_map.m_bForceRedrawOnRefreshView2D = true;

                                    // Stop drawing layered axes...
                                    if (axisXY.m_scaleType == ScaleType.Linear)
                                        axisXY.DrawLayered = false;
                                    else
                                        axisXY.DrawLayered = axisXY.m_dMinimum <= axisXY.m_dZeroLogClamp;
                                }
                                else if (axisXY.AxisMouseState == AxisXYBase.AxisMouseStates.Pan || axisXY.AxisMouseState == AxisXYBase.AxisMouseStates.SelectWheelOrRightButtonPan)
                                {
                                    // Maps...
                                    if (m_map != null)
                                        m_map.m_bForceRedrawOnRefreshView2D = true;

                                    // Panning shifts where the axis labels fall, so the automatic
                                    // label locator's hints are marked dirty and recomputed.
                                    m_autoLabelLocator.SetHintsDirty();
                                }
                            }
                            // Any owner that handled the move consumes it, including axes in a
                            // state other than zoom or pan.
                            return true;
                        }
                        else
                        {
                            // The owner declined the move, so ownership is released and the passes
                            // below may give the move to another item.
                            RUB.Item = null;
                        }
                    }
                    else if (objMouseItemBase.MouseState == MouseItemBase.ObjectMouseState.Idle)
                        RUB.Item = null;
                }


                // #=#=#=#= Handle top Z ordered annotations if they have been clicked =#=#=#=
                for (int i = seqCount - 1; 0 <= i; i--)
                {
                    // Front annotations are scanned from the highest index down, so where two
                    // annotations overlap, the one later in the list gets the move first.
                    AnnotationXY annotation = m_chart.m_listAnnotations[i];
                    // Qualifies when the annotation is visible and neither behind flag is set, or
                    // when it is the current owner, whatever its flags. The owner may therefore be
                    // offered the move a second time here.
                    if ((annotation.m_bVisible && !annotation.m_bBehind && !annotation.m_bRenderBehindAxes) || annotation == RUB.Item)
                    {
                        if (HandleMouseMoveAction(eventArguments, false, annotation))
                        {
                            return true;
                        }
                    }
                }

                // #=#=#=#= Handle graph title next, if it has still not been clicked =#=#=#=
                if (m_chart.m_title != null && m_chart.m_title.m_bVisible && m_chart.m_title.m_bMouseInteraction)
                {
                    // The title is skipped when it is the owner already offered above.
                    if (prioritizedMouseItemBase != m_chart.m_title)
                    {
                        if (HandleMouseMoveAction(eventArguments, bMouseExit, m_chart.m_title))
                        {
                            return true;
                        }
                    }
                }

                // #=#=#=#= Handle scrollbars =#=#=#=
                bool horizontalMoveStatus = HandleHorizontalScrollBarsMouseMove(eventArguments, bMouseExit, prioritizedMouseItemBase);
                // Both scrollbar handlers run before either result is checked, so each one updates
                // its state on every move even when the other one consumes it.
                bool verticalMoveStatus = HandleVerticalScrollBarsMouseMove(eventArguments, bMouseExit, prioritizedMouseItemBase);
                if (horizontalMoveStatus || verticalMoveStatus)
                {
                    return true;
                }


                // #=#=#=#= Handle legend boxes =#=#=#=
                if (m_listLegendBoxes != null && 0 < m_listLegendBoxes.Count)
                {
                    // Top down...
                    for (int i = m_listLegendBoxes.Count - 1; 0 <= i; i--)
                    {
                        // Legend boxes are scanned from the last one to the first; null entries
                        // are skipped.
                        LegendBoxXY legend = m_listLegendBoxes[i];
                        if (legend != null)
                        {
                            // Check placement for placements that use draw area. Needed for calculating percentual position for the legend box.
                            legend.m_rectDrawAreaReference = null;
                            // Both cached draw-area references are cleared on every move for every
                            // non-null legend, before visibility is even checked.
                            legend.m_drawArea2D = null;

                            if (legend.m_bVisible && legend.m_bMouseInteraction)
                            {
                                if (prioritizedMouseItemBase != legend)
                                {
                                    // Becomes true when a series highlight changes through this
                                    // legend. The legend then claims the move even if neither its
                                    // scrollbars nor its own handler take it.
                                    bool bLegendPrioritized = false;

                                    // Series highlighting through the legend runs only when the
                                    // option is on and the mouse is already hovering the legend in
                                    // IdleMouseOver; otherwise the branch below may undo an
                                    // earlier highlight.
                                    if (legend.m_bHighlightSeriesWhenMouseOverTitle && legend.MouseState == MouseItemBase.ObjectMouseState.IdleMouseOver)
                                    {
                                        IList<Arction.Wpf.Charting.SeriesXY.SeriesBaseXY> Series = GetAll2DSeries();
                                        bool bPrioritizedSeriesFound = false;
                                        // The chart-wide highlighted index is saved and set to -1
                                        // while HighLightSeriesN runs for each series, then
                                        // restored after the loop, so the stored index is the same
                                        // after this block as before it.
                                        int tmp = m_chart.m_iHighlightedSeriesIndex;
                                        m_chart.m_iHighlightedSeriesIndex = -1;
                                        legend.m_bMouseOverSeries = false;
                                        foreach (LegendBoxMouseObject legendBoxMouseObject in Series)
                                        {
                                            bool bOldMouseOver = false;
                                            bool bNewMouseOver = false;
                                            SeriesBaseXY objSeries = legendBoxMouseObject.ReferencedObject as SeriesBaseXY;

                                            if (objSeries != null)
                                            {
                                                bOldMouseOver = objSeries.m_bMouseIsOverSeries;
                                                // Only the first series whose data lies under the
                                                // mouse in this legend is highlighted;
                                                // bPrioritizedSeriesFound stops later series from
                                                // also matching, so at most one series is
                                                // highlighted per move.
                                                if (!bPrioritizedSeriesFound && legendBoxMouseObject.IsMouseOverSeriesData(iX, iY, legend, this))
                                                {
                                                    objSeries.HighLightSeriesN(true);
                                                    bLegendPrioritized = true;
                                                    bPrioritizedSeriesFound = true;
                                                }
                                                else
                                                {
                                                    // Every other series is un-highlighted. If that
                                                    // cleared its mouse-over flag, the legend still
                                                    // claims the move so the change gets redrawn.
                                                    objSeries.HighLightSeriesN(false);
                                                    if (bOldMouseOver != objSeries.m_bMouseIsOverSeries)
                                                        bLegendPrioritized = true;
                                                }
                                                bNewMouseOver = objSeries.m_bMouseIsOverSeries;
                                            }

                                            // The legend title is redrawn only for a series whose
                                            // mouse-over flag flipped. When objSeries is null both
                                            // flags stay false, so the redraw is never called with
                                            // null.
                                            if (bOldMouseOver != bNewMouseOver)
                                                ReDrawSeriesOnLegendBoxTitle(bNewMouseOver, objSeries);
                                        }
                                        m_chart.m_iHighlightedSeriesIndex = tmp;
                                        // On a hit, the legend's current state is copied into its
                                        // vertical state and it is marked as over a series. It
                                        // takes ownership only if no owner exists, and the move is
                                        // consumed.
                                        if (bPrioritizedSeriesFound)
                                        {
                                            legend.ObjectMouseStateVertical = legend.MouseState;
                                            legend.m_bMouseOverSeries = true;
                                            if (RUB.Item == null)
                                                RUB.Item = legend;
                                            return true;
                                        }
                                    }
                                    else if (legend.m_bMouseOverSeries && legend.MouseState == MouseItemBase.ObjectMouseState.Idle)
                                    {
                                        // Leaving path: the legend is Idle but was over a series,
                                        // so every series highlight is cleared once and the flag
                                        // reset, which keeps this branch from running again on the
                                        // next move.
                                        IList<Arction.Wpf.Charting.SeriesXY.SeriesBaseXY> stackedSeries = this.GetAll2DSeries();
                                        foreach (LegendBoxMouseObject legendBoxMouseObject in stackedSeries)
                                        {
                                            SeriesBaseXY stackedSerie = legendBoxMouseObject.ReferencedObject as SeriesBaseXY;
                                            if (stackedSerie != null)
                                            {
                                                stackedSerie.HighLightSeriesN(false);
                                            }
                                        }
                                        legend.m_bMouseOverSeries = false;
                                    }

                                    // The legend's scrollbars get the move before the legend
                                    // itself. Either one handling it asks for a relayout only when
                                    // a highlight changed.
                                    if (this.HandleMouseMoveOnLegendBoxScrollBars(legend, eventArguments, bMouseExit))
                                    {
                                        if (bLegendPrioritized)
                                            legend.MayNeedRelayouting = true;
                                        return true;
                                    }
                                    if (HandleMouseMoveAction(eventArguments, bMouseExit, legend))
                                    {
                                        if (bLegendPrioritized)
                                            legend.MayNeedRelayouting = true;
                                        return true;
                                    }
                                    // A highlight change alone consumes the move, even when
                                    // neither the scrollbars nor the legend handled it.
                                    if (bLegendPrioritized)
                                        return true;
                                }
                            }
                        }
                    }
                }


                // #=#=#=#= Handle charting engine reference mouse track item =#=#=#=
                if (m_chart.m_objUltimateSurveyor != null)
                {
                    // The chart-level surveyor annotation gets the move with interaction turned on
                    // only for this call. Both when it handles the move and when it does not,
                    // interaction and mouse-on are switched off again. When it declines, its state
                    // is also forced to Idle, so no hover state is kept between moves.
                    AnnotationXY objUltimateSurveyor = m_chart.m_objUltimateSurveyor;
                    objUltimateSurveyor.m_bMouseInteraction = true; // FORCING MOUSE INTERACTION FOR GENERAL SURVEYOR
                    if (HandleMouseMoveAction(eventArguments, bMouseExit, objUltimateSurveyor))
                    {
                        objUltimateSurveyor.m_bMouseInteraction = false;
                        objUltimateSurveyor.m_bMouseIsOn = false;
                        return true;
                    }
                    objUltimateSurveyor.m_bMouseInteraction = false;
                    objUltimateSurveyor.m_bMouseIsOn = false;
                    objUltimateSurveyor.MouseState = MouseItemBase.ObjectMouseState.Idle;
                }

                // #=#=#=#= Handle axes =#=#=#=
                List<AxisXYBase> tmpList = new List<AxisXYBase>(20);
                // Y axes are offered before X axes, each in list order; the combined list is
                // rebuilt on every move, and 20 is only its starting capacity.
                tmpList.AddRange(m_listYAxes);
                tmpList.AddRange(m_listXAxes);

                for (int i = 0; i < tmpList.Count; i++)
                {
                    AxisXYBase axisXY = tmpList[i];
                    if (axisXY != null && axisXY.m_bVisible && prioritizedMouseItemBase != axisXY)
                    {
                        if (HandleMouseMoveAction(eventArguments, bMouseExit, axisXY))
                        {
                            // An axis that handled the move and entered any mouse state other than
                            // None forces the map to redraw before the move is consumed.
                            if (axisXY.AxisMouseState != AxisXYBase.AxisMouseStates.None)
                            {
                                if (m_map != null)
                                    m_map.m_bForceRedrawOnRefreshView2D = true;
                            }
                            return true;
                        }
                    }
                }

                // #=#=#=#= Handle annotations behind series on graph (check if they have been marked...)
                for (int i = seqCount - 1; 0 <= i; i--)
                {
                    AnnotationXY annotation = m_chart.m_listAnnotations[i];
                    // Exactly one of m_bBehind and m_bRenderBehindAxes must be set (XOR).
                    // Annotations with neither set were handled at the top, and those with both
                    // set wait for the pass after the series, so each visible annotation belongs
                    // to one pass.
                    if (annotation.m_bVisible && (annotation.m_bBehind ^ annotation.m_bRenderBehindAxes) && prioritizedMouseItemBase != annotation)
                    {
                        if (HandleMouseMoveAction(eventArguments, false, annotation))
                        {
                            return true;
                        }
                    }
                }


                // #=#=#=#= Handle group titles =#=#=#=
                int listYTitlesCount = m_listTitlesY.Count;
                // Group titles come from the m_titleRelated entries of the Y title list, then MCC,
                // then PCC, each scanned from last to first; entries without a related title are
                // skipped. Unlike axis titles, these do not check m_bMouseInteraction here.
                for (int i = listYTitlesCount - 1; 0 <= i; i--)
                {
                    if (m_listTitlesY[i].m_titleRelated != null)
                    {
                        TitleBase grouptitle = m_listTitlesY[i].m_titleRelated as TitleBase;
                        if (grouptitle.m_bVisible)
                        {
                            if (prioritizedMouseItemBase != grouptitle)
                            {
                                if (HandleMouseMoveAction(eventArguments, bMouseExit, grouptitle))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                // MCC entries are scanned the same way as the Y title list above.
                int listXTitlesCount = MCC.Count;
                for (int i = listXTitlesCount - 1; 0 <= i; i--)
                {
                    if (MCC[i].m_titleRelated != null)
                    {
                        TitleBase grouptitle = MCC[i].m_titleRelated as TitleBase;
                        if (grouptitle.m_bVisible)
                        {
                            if (prioritizedMouseItemBase != grouptitle)
                            {
                                if (HandleMouseMoveAction(eventArguments, bMouseExit, grouptitle))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                // PCC entries are scanned the same way as the Y title list and MCC.
                int listZTitlesCount = PCC.Count;
                for (int i = listZTitlesCount - 1; 0 <= i; i--)
                {
                    if (PCC[i].m_titleRelated != null)
                    {
                        TitleBase grouptitle = PCC[i].m_titleRelated as TitleBase;
                        if (grouptitle.m_bVisible)
                        {
                            if (prioritizedMouseItemBase != grouptitle)
                            {
                                if (HandleMouseMoveAction(eventArguments, bMouseExit, grouptitle))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }


                // #=#=#=#= Handle axes titles =#=#=#=

                // Y-axis titles
                int yAxesCount = (m_listYAxes != null) ? m_listYAxes.Count : 0;
                // Axis titles and then axis units are checked, Y axes before X axes, each scanned
                // from the last axis to the first. A hidden axis skips both its title and its
                // units, and each must be visible and allow mouse interaction.
                for (int i = yAxesCount - 1; 0 <= i; i--)
                {
                    if (m_listYAxes[i] != null && m_listYAxes[i].m_bVisible)
                    {
                        if (m_listYAxes[i].m_title != null)
                        {
                            TitleBase grouptitle = m_listYAxes[i].m_title;
                            if (grouptitle.m_bVisible && grouptitle.m_bMouseInteraction && prioritizedMouseItemBase != grouptitle)
                            {
                                if (HandleMouseMoveAction(eventArguments, bMouseExit, grouptitle))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }

                // Y-axis units
                for (int i = yAxesCount - 1; 0 <= i; i--)
                {
                    // The second Y pass gives each axis's units label the same checks as its title
                    // above.
                    if (m_listYAxes[i] != null && m_listYAxes[i].m_bVisible)
                    {
                        if (m_listYAxes[i].m_units != null)
                        {
                            TitleBase grouptitle = m_listYAxes[i].m_units;
                            if (grouptitle.m_bVisible && grouptitle.m_bMouseInteraction && prioritizedMouseItemBase != grouptitle)
                            {
                                if (HandleMouseMoveAction(eventArguments, bMouseExit, grouptitle))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }

                // X-axis titles
                int xAxesCount = (m_listXAxes != null) ? m_listXAxes.Count : 0;
                // The X-axis titles repeat the Y-axis title checks; a null axis list yields a
                // count of zero, so the loop does nothing.
                for (int i = xAxesCount - 1; 0 <= i; i--)
                {
                    if (m_listXAxes[i] != null && m_listXAxes[i].m_bVisible)
                    {
                        if (m_listXAxes[i].m_title != null)
                        {
                            TitleBase grouptitle = m_listXAxes[i].m_title;
                            if (grouptitle.m_bVisible && grouptitle.m_bMouseInteraction && prioritizedMouseItemBase != grouptitle)
                            {
                                if (HandleMouseMoveAction(eventArguments, bMouseExit, grouptitle))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }

                // X-axis units
                for (int i = xAxesCount - 1; 0 <= i; i--)
                {
                    // X-axis units are checked last among the axis labels.
                    if (m_listXAxes[i] != null && m_listXAxes[i].m_bVisible)
                    {
                        if (m_listXAxes[i].m_units != null)
                        {
                            TitleBase grouptitle = m_listXAxes[i].m_units;
                            if (grouptitle.m_bVisible && grouptitle.m_bMouseInteraction && prioritizedMouseItemBase != grouptitle)
                            {
                                if (HandleMouseMoveAction(eventArguments, bMouseExit, grouptitle))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }


                // #=#=#=#= Handle line cursors =#=#=#=

                if (RUB.Item is LineSeriesCursor)
                {
                    // When a cursor owns the mouse, only that cursor is tried in this pass, and
                    // only if it is drawn in front. Otherwise every front cursor is tried in list
                    // order from index zero. Behind cursors wait for the pass after the series.
                    LineSeriesCursor cursor = RUB.Item as LineSeriesCursor;
                    if (cursor.m_bVisible && prioritizedMouseItemBase != cursor && !cursor.m_bBehind && HandleMouseMoveAction(eventArguments, bMouseExit, cursor))
                    {
                        return true;
                    }
                }
                else
                {
                    int listCursorsCount = (m_listCursors != null) ? m_listCursors.Count : 0;
                    for (int i = 0; i < listCursorsCount; i++)
                    {
                        LineSeriesCursor cursor = m_listCursors[i];
                        if (cursor.m_bVisible && prioritizedMouseItemBase != cursor && !cursor.m_bBehind)
                        {
                            if (HandleMouseMoveAction(eventArguments, bMouseExit, cursor))
                            {
                                return true;
                            }
                        }
                    }
                }


                // Chart event markers...
                int listChartEventMarkersCount = (m_listChartEventMarkers != null) ? m_listChartEventMarkers.Count : 0;
                // Chart event markers are scanned from last to first. Each marker's body is
                // offered before its label, and the label counts as a separate item that is
                // skipped when hidden.
                for (int i = listChartEventMarkersCount - 1; 0 <= i; i--)
                {
                    if (m_listChartEventMarkers[i].m_bVisible && prioritizedMouseItemBase != m_listChartEventMarkers[i])
                    {
                        // handle the object itself
                        if (HandleMouseMoveAction(eventArguments, bMouseExit, m_listChartEventMarkers[i]))
                        {
                            return true;
                        }
                        // handle the object's label, which are separate two mouse-interactive objects
                        if (m_listChartEventMarkers[i].m_label != null && m_listChartEventMarkers[i].m_label.m_bVisible && HandleMouseMoveAction(eventArguments, bMouseExit, m_listChartEventMarkers[i].m_label))
                        {
                            return true;
                        }
                    }
                }

                // Line series event markers...

                IList<PointLineSeriesBase> colSeries = GetAllLineSeries();
                // The markers of every line series follow the same scheme: series in list order,
                // markers from last to first, body before label.
                foreach (PointLineSeriesBase object1 in colSeries)
                {
                    listChartEventMarkersCount = (object1.m_listSeriesEventMarkers != null) ? object1.m_listSeriesEventMarkers.Count : 0;
                    for (int i = listChartEventMarkersCount - 1; 0 <= i; i--)
                    {
                        if (object1.m_listSeriesEventMarkers[i].m_bVisible && prioritizedMouseItemBase != object1.m_listSeriesEventMarkers[i])
                        {
                            // handle the object itself
                            if (HandleMouseMoveAction(eventArguments, bMouseExit, object1.m_listSeriesEventMarkers[i]))
                            {
                                return true;
                            }
                            // handle the object's label, which are separate two mouse-interactive objects
                            if (object1.m_listSeriesEventMarkers[i].m_label != null && object1.m_listSeriesEventMarkers[i].m_label.m_bVisible && HandleMouseMoveAction(eventArguments, bMouseExit, object1.m_listSeriesEventMarkers[i].m_label))
                            {
                                return true;
                            }
                        }
                    }
                }

                // Stick series event markers...

                foreach (StockSeries object1 in m_listStockStickSeries)
                {
                    // Stock series markers use the same order, but here the label is offered
                    // whenever it exists, without the m_bVisible check used for chart and
                    // line-series marker labels.
                    listChartEventMarkersCount = object1.m_listSeriesEventMarkers.Count;
                    for (int i = listChartEventMarkersCount - 1; 0 <= i; i--)
                    {
                        if (object1.m_listSeriesEventMarkers[i].m_bVisible && prioritizedMouseItemBase != object1.m_listSeriesEventMarkers[i])
                        {
                            // handle the object itself
                            if (HandleMouseMoveAction(eventArguments, bMouseExit, object1.m_listSeriesEventMarkers[i]))
                            {
                                return true;
                            }
                            // handle the object's label, which are separate two mouse-interactive objects
                            if (object1.m_listSeriesEventMarkers[i].m_label != null)
                            {
                                if (HandleMouseMoveAction(eventArguments, bMouseExit, object1.m_listSeriesEventMarkers[i].m_label))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }

                // Band series event markers...

                IList<HighLowSeriesBase> colBandSeries = GetAllHighLowSeries();
                // High-low series markers follow the stock series scheme, including offering the
                // label without a visibility check.
                foreach (HighLowSeriesBase object1 in colBandSeries)
                {
                    listChartEventMarkersCount = (object1.m_listSeriesEventMarkers != null) ? object1.m_listSeriesEventMarkers.Count : 0;
                    for (int i = listChartEventMarkersCount - 1; 0 <= i; i--)
                    {
                        if (object1.m_listSeriesEventMarkers[i].m_bVisible && prioritizedMouseItemBase != object1.m_listSeriesEventMarkers[i])
                        {
                            // handle the object itself
                            if (HandleMouseMoveAction(eventArguments, bMouseExit, object1.m_listSeriesEventMarkers[i]))
                            {
                                return true;
                            }
                            // handle the object's label, which are separate two mouse-interactive objects
                            if (object1.m_listSeriesEventMarkers[i].m_label != null)
                            {
                                if (HandleMouseMoveAction(eventArguments, bMouseExit, object1.m_listSeriesEventMarkers[i].m_label))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }


            #region Handle view zoom/pan

            // Reached either when no item consumed the move while idle, or directly when a zoom
            // rectangle or pan is in progress.
            ZoomPanOptions zoomPanOptions = this.LocalZoomPanOptions;

            if (ZoomPanState == ZoomPanStates.ZoomRectangle)
            {
                // #=#=#= Rectangle zoom =#=#=#=
                {
                    // Through ref, iX and iY may be adjusted to the allowed area; the start and
                    // end corners of the rectangle come back as pixel coordinates, and the
                    // adjusted point becomes the current zoom corner.
                    CalculateMaximumExportScreenRectangle(zoomPanOptions, ref iX, ref iY, out int ciXStart, out int ciXEnd,
                        out int ciYStart, out int ciYEnd);

                    m_pointMouseZoomCurrent.X = iX;
                    m_pointMouseZoomCurrent.Y = iY;
                    // Earlier zoom draw data is freed before any new figure is built for this
                    // move.
                    FreeZoomDrawData();

                    // Dragging right to left, meaning the start X is greater than the current X,
                    // with the right-to-left action set to anything other than RectangleZoomIn,
                    // draws the zoom-out figure instead. For example, a start at (300,100) and
                    // mouse at (200,150) gives movedToLeft true.
                    bool movedToLeft = (m_pointMouseZoomStart.X > m_pointMouseZoomCurrent.X);
                    if (zoomPanOptions.m_rightToLeftZoomAction != RightToLeftZoomActionXY.RectangleZoomIn && movedToLeft)
                    {
                        // pointsLine1 holds the two diagonals of the rectangle as point pairs,
                        // forming a cross; pointsLine2 walks the four corners and back to the
                        // first corner to close the outline.
                        Arction.RenderingDefinitions.PointFloat[] pointsLine1 = {
                            new Arction.RenderingDefinitions.PointFloat(ciXStart, ciYStart), new Arction.RenderingDefinitions.PointFloat(ciXEnd, ciYEnd), new Arction.RenderingDefinitions.PointFloat(ciXStart, ciYEnd), new Arction.RenderingDefinitions.PointFloat(ciXEnd, ciYStart)
                        };
                        Arction.RenderingDefinitions.PointFloat[] pointsLine2 = {
                            new Arction.RenderingDefinitions.PointFloat(ciXStart, ciYStart), new Arction.RenderingDefinitions.PointFloat(ciXEnd, ciYStart), new Arction.RenderingDefinitions.PointFloat(ciXEnd, ciYEnd), new Arction.RenderingDefinitions.PointFloat(ciXStart, ciYEnd), new Arction.RenderingDefinitions.PointFloat(ciXStart, ciYStart)
                        };

                        if (m_drawDataZoomIn != null)
                        {
                            m_drawDataZoomIn.Dispose();
                        }
                        // The cross and the outline are both built with the zoom-out line style,
                        // not the zoom-rectangle style.
                        m_drawDataZoomOutCross = m_chart.m_rd.MakeLineDrawData(pointsLine1, true, zoomPanOptions.m_zoomOutRectLine.m_fWidth, zoomPanOptions.m_zoomOutRectLine.m_enumPattern, zoomPanOptions.m_zoomOutRectLine.m_iPatternScale, zoomPanOptions.m_zoomOutRectLine.m_enumAntiAliasing, zoomPanOptions.m_zoomOutRectLine.m_color.ToArgb(), zoomPanOptions.m_zoomOutRectLine.m_clrEnd, true, false);

                        if (m_drawDataZoomIn != null)
                        {
                            m_drawDataZoomIn.Dispose();
                        }
                        m_drawDataZoomIn = m_chart.m_rd.MakeLineDrawData(pointsLine2, false, zoomPanOptions.m_zoomOutRectLine.m_fWidth, zoomPanOptions.m_zoomOutRectLine.m_enumPattern, zoomPanOptions.m_zoomOutRectLine.m_iPatternScale, zoomPanOptions.m_zoomOutRectLine.m_enumAntiAliasing, zoomPanOptions.m_zoomOutRectLine.m_color.ToArgb(), zoomPanOptions.m_zoomOutRectLine.m_clrEnd, true, false);

                        // In zoom-out mode only the mouse-track rectangle is set, and the zoom
                        // draw rectangle is emptied.
                        m_smallDrawRectangle = System.Drawing.RectangleF.Empty;
                        // Left is ciXStart, top is the smaller Y, width is ciXEnd minus ciXStart
                        // and height is the Y distance. For example, ciXStart 200, ciXEnd 300,
                        // ciYStart 150 and ciYEnd 100 give (200, 100, 100, 50).
                        m_smallMouseTrackRectangle = new System.Drawing.RectangleF(pointsLine2[0].X, Math.Min(pointsLine1[0].Y, pointsLine1[1].Y), (pointsLine1[1].X - pointsLine1[0].X), Math.Abs(pointsLine1[1].Y - pointsLine1[0].Y));
                    }
                    else
                    {
                        // Zoom-in path: the two drag corners are turned into the pixel bounds of
                        // the area to zoom; bOK is passed on to the aspect-ratio corner
                        // calculation below.
                        bool bOK = this.CalculateMinMaxCoordinatesFromMouseLocation(m_pointMouseZoomStart.X, m_pointMouseZoomCurrent.X,
                            m_pointMouseZoomStart.Y, m_pointMouseZoomCurrent.Y, out int ciLeft, out int ciRight, out int ciTop, out int ciBottom);
                        // This returns true with both rectangles empty and no new draw data, since
                        // the old data was already freed above; the interaction event is not fired
                        // for this move.
                        if (ciTop == ciBottom && m_axisLayout.m_YAxesLayout != YAxesLayout.Layered)
                        {
                            // Y-area would be too small - layout clamp to zero with some other Y-axis on same area...
                            // Need to force mouse to outside Y draw area otherwise end result may be Zoomin instead of outside if ( outer y draw coordinate ) is same as inner y draw coordinate.
                            m_smallDrawRectangle = System.Drawing.RectangleF.Empty;
                            m_smallMouseTrackRectangle = System.Drawing.RectangleF.Empty;
                            return true;
                        }

                        // With aspect ratio off, the rectangle is drawn straight from the pixel
                        // bounds. For example, left 50, top 40, right 250 and bottom 140 give (50,
                        // 40, 200, 100).
                        if (zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.Off)
                        {
                            // Normal 2D-zoom...
                            m_smallDrawRectangle = new System.Drawing.RectangleF(ciLeft, ciTop, ciRight - ciLeft, ciBottom - ciTop);
                            m_smallMouseTrackRectangle = System.Drawing.RectangleF.Empty;

                            if (m_drawDataZoomIn != null)
                                m_drawDataZoomIn.Dispose();
                            m_drawDataZoomIn = m_chart.m_rd.MakeBorderRectDrawData(m_smallDrawRectangle, false, zoomPanOptions.m_zoomRectLine.m_fWidth, zoomPanOptions.m_zoomRectLine.m_enumPattern, zoomPanOptions.m_zoomRectLine.m_iPatternScale, zoomPanOptions.m_zoomRectLine.m_enumAntiAliasing, zoomPanOptions.m_zoomRectLine.m_color.ToArgb(), zoomPanOptions.m_zoomRectLine.m_clrEnd);
                        }
                        else
                        {
                            // Aspect-ratio zoom needs both configured axis indexes inside their
                            // lists. If either is out of range, no new figure is drawn for this
                            // move, yet the method still fires the event and returns true.
                            if (zoomPanOptions.m_aspectRatio.m_iXAxisIndex < ((m_listXAxes != null) ? m_listXAxes.Count : 0) && zoomPanOptions.m_aspectRatio.m_iXAxisIndex >= 0)
                            {
                                if (zoomPanOptions.m_aspectRatio.m_iYAxisIndex < ((m_listYAxes != null) ? m_listYAxes.Count : 0) && zoomPanOptions.m_aspectRatio.m_iYAxisIndex >= 0)
                                {
                                    AxisX tmpXAxisXY = null;
                                    AxisY tmpYAxisXY = null;
                                    // The corners are converted to data values on the chosen axes
                                    // and back to pixels, with the top edge from the larger Y
                                    // value and the bottom from the smaller. The drawn rectangle
                                    // therefore follows the data range produced here rather than
                                    // the raw mouse bounds.
                                    CalculateCoordinatesForCorners(ciLeft, ciTop, ciRight, ciBottom, out double dY1, out double dY2, out double dXStart, out double dXEnd, bOK, out tmpXAxisXY, out tmpYAxisXY);

                                    tmpYAxisXY.GetGraphSegmentTopAndHeight(out float top, out float height);

                                    PointFloat pointTopLeft = DataToScreenPixels(dXStart, Math.Max(dY1, dY2), top, height, tmpXAxisXY.m_dMinimum, tmpXAxisXY.m_dMaximum, tmpXAxisXY, tmpYAxisXY);
                                    PointFloat pointBottomRight = DataToScreenPixels(dXEnd, Math.Min(dY1, dY2), top, height, tmpXAxisXY.m_dMinimum, tmpXAxisXY.m_dMaximum, tmpXAxisXY, tmpYAxisXY);

                                    // need to adjust to acommodate the line width
                                    m_smallDrawRectangle = new System.Drawing.RectangleF(new PointF(pointTopLeft.X, pointTopLeft.Y), new SizeF(pointBottomRight.X - pointTopLeft.X, pointBottomRight.Y - pointTopLeft.Y));
                                    // The rectangle is kept at least 3 pixels each way: a width of
                                    // 2 or less becomes 3, a negative height is flipped and Y
                                    // moved up by it, and a height under 3 becomes 3. For example,
                                    // Y 100 with height -20 becomes Y 80 with height 20.
                                    if (m_smallDrawRectangle.Width <= 2)
                                        m_smallDrawRectangle.Width = 3;
                                    if (m_smallDrawRectangle.Height < 0)
                                    {
                                        m_smallDrawRectangle.Height = -m_smallDrawRectangle.Height;
                                        m_smallDrawRectangle.Y -= m_smallDrawRectangle.Height;
                                    }
                                    if (m_smallDrawRectangle.Height < 3)
                                        m_smallDrawRectangle.Height = 3;

                                    if (m_drawDataZoomIn != null)
                                        m_drawDataZoomIn.Dispose();
                                    m_drawDataZoomIn = m_chart.m_rd.MakeBorderRectDrawData(m_smallDrawRectangle, false, zoomPanOptions.m_zoomRectLine.m_fWidth, zoomPanOptions.m_zoomRectLine.m_enumPattern, zoomPanOptions.m_zoomRectLine.m_iPatternScale, zoomPanOptions.m_zoomRectLine.m_enumAntiAliasing, zoomPanOptions.m_zoomRectLine.m_color.ToArgb(), zoomPanOptions.m_zoomRectLine.m_clrEnd);
                                    m_smallMouseTrackRectangle = System.Drawing.RectangleF.Empty;
                                }
                            }
                        }
                    }
                    // Fired on every zoom-rectangle move that reaches this point, including the
                    // aspect-ratio case with out-of-range axis indexes.
                    m_chart.FireOnInteractionClientEvent(this, this, InteractionEvent.View2DArcZoomStart, "");
                }
                // Zoom-rectangle mode always consumes the move, so no series or map below sees it.
                return true;
            }
            else if (ZoomPanState == ZoomPanStates.Pan)
            {
                // #=#=#= PAN =#=#=#=
                int iTranslationX = m_pointPanStart.X - iX;
                // X translation is start minus current and Y translation is current minus start,
                // since screen Y grows downward. For example, a start at (100,100) and mouse at
                // (90,130) give X 10 and Y 30.
                int iTranslationY = iY - m_pointPanStart.Y;
                int iAbsTranslationX = (iTranslationX < 0) ? -iTranslationX : iTranslationX;
                int iAbsTranslationY = (iTranslationY < 0) ? -iTranslationY : iTranslationY;

                // Translate...
                if (WAC || iAbsTranslationX >= zoomPanOptions.m_iMousePanThreshold || iAbsTranslationY >= zoomPanOptions.m_iMousePanThreshold)
                {
                    // Panning starts once either absolute translation reaches
                    // m_iMousePanThreshold. Setting WAC then lets later moves translate below the
                    // threshold while it stays set. With a threshold of 5, (3,2) does nothing and
                    // (6,0) pans.
                    WAC = true;
                    // The translation is applied to all X and Y axes of this view.
                    Zoom_TranslateNotNormalized(iTranslationX, iTranslationY, this.m_listXAxes, this.m_listYAxes, false);

                    // Maps...
                    if (m_map != null)
                    {
                        // The map clamp is allowed horizontally when the pan direction is Both or
                        // Horizontal, and vertically when it is Both or Vertical.
                        bool bStatusOK1 = zoomPanOptions.m_panDirection == PanDirection.Both || zoomPanOptions.m_panDirection == PanDirection.Horizontal;
                        bool bStatusOK2 = zoomPanOptions.m_panDirection == PanDirection.Both || zoomPanOptions.m_panDirection == PanDirection.Vertical;
                        m_map.ClampXAxesMinMaxToFitProjection(iX, bStatusOK1, iY, bStatusOK2);
                    }

                    // Axis ranges are read back after the translation and any map clamp, so the
                    // view renders the final values.
                    GetAxesMinMaxForViewRender();

                    // The zoom-scroll and zoom-change events are fired only when SCC is false.
                    if (SCC == false)
                    {
                        FireOnClientZoomScrollOrFromNullComputation();
                        FireOnClientZoomChangeOrFromNull(); // forced
                    }

                    // Maps...
                    if (m_map != null)
                        m_map.m_MapItemMouseOver = null;
                    // A pan that moved clears the map's hover item and consumes the move. A pan
                    // still under the threshold with WAC false falls through to the series passes
                    // below.
                    return true;
                }
            }
            #endregion

            #region Lower priority mouse actions are considered after the more important

            #region Now check overlapping series...!

            // Every visible series, in the chart's mouse order, is offered the move; none stops
            // the loop. The owner counts as hit without being offered again, so all hit series are
            // known before any priority is chosen.
            List<SeriesBaseXY> listSeries = m_chart.GetSeriesByMouseOrder();

            bool bListObjectMouseOverStatusFound = false;
            List<SeriesBaseXY> listNonPriority = new List<SeriesBaseXY>(listSeries.Count);
            Band tmpBand = null;
            SeriesBaseXY offsetMouseTrackTmpSeries = null;

            for (int i = 0; i < listSeries.Count; i++)
            {
                SeriesBaseXY objSeries = listSeries[i];
                if (objSeries.m_bVisible)
                {
                    if (objSeries == prioritizedMouseItemBase || HandleMouseMoveAction(eventArguments, bMouseExit, objSeries))
                    {
                        bListObjectMouseOverStatusFound = true;
                        // The first hit series becomes offsetMouseTrackTmpSeries and, if no owner
                        // was recorded, the prioritized item.
                        if (offsetMouseTrackTmpSeries == null)
                        {
                            offsetMouseTrackTmpSeries = objSeries;
                            if (prioritizedMouseItemBase == null)
                                prioritizedMouseItemBase = objSeries;
                        }
                        // The first hit Band that overlaps other series is remembered separately
                        // so it can take priority over them.
                        if (tmpBand == null && objSeries is Band && ((Band)objSeries).m_bOverlapsOtherSeries)
                        {
                            tmpBand = objSeries as Band;
                            if (prioritizedMouseItemBase == null)
                                prioritizedMouseItemBase = objSeries;
                        }
                        // Every other hit series that is not Idle is collected so it can be reset
                        // after the winner is chosen.
                        if (objSeries != offsetMouseTrackTmpSeries && objSeries != tmpBand
                                && objSeries.MouseState != MouseItemBase.ObjectMouseState.Idle)
                        {
                            listNonPriority.Add(objSeries);
                        }
                    }
                }
            }
            // An overlapping Band wins over every other hit series and the move is consumed.
            if (tmpBand != null)
            {
                // FORCE Band to top if it overlaps other series...(needed for cases where other series overlaps band completely and the last clicked series is other series overlapping the band)
                EnsureBandMouseTrackingPriority(listNonPriority, tmpBand, offsetMouseTrackTmpSeries, MouseItemBase.ObjectMouseState.IdleMouseOver);
                return true;
            }
            // Without such a Band, the first hit series takes ownership only if none exists. Every
            // collected series except the one in m_seriesHandlingDrag is set idle, and the first
            // hit series itself is set Idle when another item owns the mouse.
            if (offsetMouseTrackTmpSeries != null)
            {
                // Give some guarantee that the current item has priority...
                if (RUB.Item == null)
                {
                    RUB.Item = offsetMouseTrackTmpSeries;
                }

                foreach (SeriesBaseXY object1 in listNonPriority)
                {
                    if (object1 != m_seriesHandlingDrag)
                        ViewBase.SetMousedItemToIdle(object1);
                }
                if (offsetMouseTrackTmpSeries != RUB.Item)
                    offsetMouseTrackTmpSeries.MouseState = MouseItemBase.ObjectMouseState.Idle;
                return true;
            }
            if (bListObjectMouseOverStatusFound)
            {
                return true;
            }

            #endregion


            // #=#=#=#= Handle line cursors again, if they have not yet been triggered =#=#=#=
            if (RUB.Item is LineSeriesCursor)
            {
                // Second cursor pass, for behind cursors only, run after the series so a series
                // under the mouse wins; the owner rule matches the front pass.
                LineSeriesCursor cursor = RUB.Item as LineSeriesCursor;
                if (cursor.m_bVisible && prioritizedMouseItemBase != cursor && cursor.m_bBehind && HandleMouseMoveAction(eventArguments, bMouseExit, cursor))
                {
                    return true;
                }
            }
            else
            {
                int listCursorsCount = (m_listCursors != null) ? m_listCursors.Count : 0;
                for (int i = 0; i < listCursorsCount; i++)
                {
                    LineSeriesCursor cursor = m_listCursors[i];
                    if (cursor.m_bVisible && prioritizedMouseItemBase != cursor && cursor.m_bBehind)
                    {
                        if (HandleMouseMoveAction(eventArguments, bMouseExit, cursor))
                        {
                            return true;
                        }
                    }
                }
            }

            // #=#=#=#= Handle annotations behind axis... =#=#=#=
            for (int i = seqCount - 1; 0 <= i; i--)
            {
                // Annotations with both behind flags set come last among the annotations, scanned
                // from the highest index down.
                AnnotationXY annotation = m_chart.m_listAnnotations[i];
                if (annotation.m_bVisible && annotation.m_bBehind && annotation.m_bRenderBehindAxes && prioritizedMouseItemBase != annotation)
                {
                    if (HandleMouseMoveAction(eventArguments, bMouseExit, annotation))
                    {
                        return true;
                    }
                }
            }



            // #=#=#=#= Handle maps =#=#=#=
            Maps.MapItem m_objPreviousMouseOverMapItem = (m_map != null) ? m_map.m_MapItemMouseOver : null;
            bool bViewModifiedOnMapHandling = this.VLE(eventArguments);
            if (m_map != null)
            {
                // A change to another item sends leave for the old item and enter for the new one,
                // a change from none sends only enter, and a change to none sends only leave; the
                // same item sends nothing. Both calls use the current layer index, including for
                // the old item.
                if (m_map.m_MapItemMouseOver != null)
                {
                    if (m_objPreviousMouseOverMapItem != null && m_objPreviousMouseOverMapItem != m_map.m_MapItemMouseOver)
                    {
                        m_map.MouseHasGoneOutSideMapItem(m_objPreviousMouseOverMapItem, m_map.m_iMouseOverMapItemLayer);
                        m_map.MouseHasEnteredMapItem(m_map.m_MapItemMouseOver, m_map.m_iMouseOverMapItemLayer);
                    }
                    else if (m_objPreviousMouseOverMapItem == null)
                    {
                        m_map.MouseHasEnteredMapItem(m_map.m_MapItemMouseOver, m_map.m_iMouseOverMapItemLayer);
                    }
                }
                else if (m_objPreviousMouseOverMapItem != null)
                {
                    m_map.MouseHasGoneOutSideMapItem(m_objPreviousMouseOverMapItem, m_map.m_iMouseOverMapItemLayer);
                }
            }
            // The result here is whatever VLE returned, whatever the enter and leave calls above
            // did.
            return bViewModifiedOnMapHandling;
            #endregion
        }

        #endregion
    }
}
