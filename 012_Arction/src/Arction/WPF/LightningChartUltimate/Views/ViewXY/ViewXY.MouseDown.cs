/*
 * Handles a mouse press on the XY view by hit-testing chart elements in a fixed priority order,
 * stopping as soon as one claims the press. Overlays come first: the chart title, scroll bars, the
 * series legend box, map legends, five title collections, front annotations, front cursors and
 * event markers. Y and X axes follow, then series, then cursors and annotations flagged as behind.
 * Each test goes through HandleMouseDownAction, which is also told whether the pointer is off the
 * graph area. If nothing claims the press, the configured mouse button actions choose between a
 * factor zoom, a zoom rectangle start or a pan start that records every axis range.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Input;
using Arction.WPF.LightningChartUltimate.Titles;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.Annotations;
using Arction.WPF.LightningChartUltimate.EventMarkers;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using Arction.WPF.LightningChartUltimate.Maps;
namespace Arction.WPF.LightningChartUltimate.Views.ViewXY
{
	//! 2D Graph view for XY Charts
        public partial class ViewXY : ViewBase
        {
            /// <summary>
            /// Returns true once an element or a zoom or pan action takes the press, and false when
            /// nothing does.
            /// </summary>
            protected override bool MouseDown(MouseEventArgs eventArguments, MouseEventType eventType, LightningChartUltimate chart)
            {
                // Nothing can be tested while B is null, so the press is reported as not handled.
                if (B == null)
                    return false;

                // The base result is ignored; this override decides on its own whether the press
                // was consumed.
                base.MouseDown(eventArguments, eventType, chart);

                // Every HandleMouseDownAction call below receives this flag; it is true when
                // m_bMouseIsOverGraph is false.
                Boolean bViewBypassed = !m_bMouseIsOverGraph;
                // IFB is cleared on every press, before any element gets a chance to return early.
                IFB = false;
                // Check title.
                if (B.m_title != null && B.m_title.m_bVisible && B.m_title.m_bMouseInteraction)
                {
                    // The chart title is tested ahead of everything else, so it wins over any
                    // element drawn beneath it.
                    if (HandleMouseDownAction(eventArguments, bViewBypassed, B.m_title))
                        return true;
                }
                // Check scroll bars.
                if (HandleScrollBarsMouseDown(eventArguments, eventType, bViewBypassed))
                    return true;

                // The pointer position is read once and reused for the legend box bounds and for
                // the zoom and pan checks near the end.
                Int32 mouseX = chart.VAB;
                Int32 mouseY = chart.WAB;

                // SERIES: Check if series legend box is being hit
                if (m_legendBox != null && m_legendBox.m_bVisible == true &&
                    m_legendBox.m_bMouseInteraction == true)
                {
                    // Both edges are inclusive: for a border rectangle with X = 10 and width 100,
                    // Right is 110, so x = 110 still counts as inside.
                    if (mouseX >= m_legendBox.m_borderRect.X && mouseX <= m_legendBox.m_borderRect.Right &&
                        mouseY >= m_legendBox.m_borderRect.Y && mouseY <= m_legendBox.m_borderRect.Bottom)
                    {
                        // This series list comes from GetAll2DSeries, separately from the B.BQC()
                        // list used later for markers and series hits.
                        IList<SeriesBaseXY> listSeries = GetAll2DSeries();

                        // QB and RB are cleared before the per-series checks, so nothing from an
                        // earlier press carries over.
                        m_legendBox.QB = null;
                        m_legendBox.RB = null;
                        // Checkbox mode tests every series with G and the other mode uses H; in
                        // both, the first true result ends the press. The box itself is tested
                        // only when no series entry took the press.
                        if (m_legendBox.m_bShowCheckboxes)
                        {
                            foreach (SeriesBaseXY serie in (listSeries as IEnumerable<SeriesBaseXY>))
                            {
                                LegendBoxMouseObject mobject = (LegendBoxMouseObject)serie;
                                if (mobject.G(mouseX, mouseY, m_legendBox, this))
                                    return true;


                            }
                        }
                        else
                        {
                            foreach (SeriesBaseXY serie in (listSeries as IEnumerable<SeriesBaseXY>))
                            {
                                LegendBoxMouseObject mobject = (LegendBoxMouseObject)serie;
                                if (mobject.H(mouseX, mouseY, m_legendBox, this))
                                    return true;
                            }
                        }
                    }

                    // Check legend box.
                    if (HandleMouseDownAction(eventArguments, bViewBypassed, (MouseItemBase)m_legendBox))
                        return true;


                }
                //Maps
                if (m_map != null)
                {
                    // Layers are walked from last to first, so later layers in the list are tested
                    // first. Default and Satellite layers are skipped, and so are hidden ones.
                    if (0 < m_map.m_listTileLayers.Count)
                    {
                        for (Int32 f = m_map.m_listTileLayers.Count - 1; 0 <= f; f--)
                        {
                            TileLayer tileLayer = m_map.m_listTileLayers[f];
                            if (tileLayer.m_bVisible == true && tileLayer.m_layerType != TileLayer.LayerType.Default &&
                              tileLayer.m_layerType != TileLayer.LayerType.Satellite)
                            {
                                // A layer's legend box is tested only while it is both visible and
                                // has mouse interaction turned on.
                                FenteToLegendBox fenteToLegendBox = tileLayer.m_fenteToConfig.m_fenteToLegendBox;
                                if (fenteToLegendBox.m_bVisible == true && fenteToLegendBox.m_bMouseInteraction == true)
                                {
                                    // Check weather legend box.
                                    if (HandleMouseDownAction(eventArguments, bViewBypassed, fenteToLegendBox))
                                        return true;
                                }
                            }
                        }
                    }

                }


                //Titles
                Int32 titlesCount = ZB.Count;
                // ZB, OEB, REB, PEB and QEB are scanned the same way: back to front, skipping
                // entries whose L is null, and passing each L to HandleMouseDownAction as a
                // TitleBase.
                if (0 < titlesCount)
                {
                    for (Int32 i = titlesCount - 1; 0 <= i; i--)
                    {
                        if (ZB[i].L != null)
                        {
                            TitleBase title = ZB[i].L;
                            if (HandleMouseDownAction(eventArguments, bViewBypassed, title))
                                return true;
                        }
                    }
                }

                // Same back-to-front scan as for ZB, now over OEB.
                Int32 axisLabelsXCount = OEB.Count;
                if (0 < axisLabelsXCount)
                {
                    for (Int32 i = axisLabelsXCount - 1; 0 <= i; i--)
                    {
                        if (OEB[i].L != null)
                        {
                            TitleBase title = OEB[i].L;
                            if (HandleMouseDownAction(eventArguments, bViewBypassed, title))
                                return true;
                        }
                    }
                }

                // Same scan over REB.
                Int32 bulletsCount = REB.Count;
                if (0 < bulletsCount)
                {
                    for (Int32 i = bulletsCount - 1; 0 <= i; i--)
                    {
                        if (REB[i].L != null)
                        {
                            TitleBase title = REB[i].L;
                            if (HandleMouseDownAction(eventArguments, bViewBypassed, title))
                                return true;
                        }
                    }
                }

                // Same scan over PEB.
                Int32 sectorsCount = PEB.Count;
                if (0 < sectorsCount)
                {
                    for (Int32 i = sectorsCount - 1; 0 <= i; i--)
                    {
                        if (PEB[i].L != null)
                        {
                            TitleBase title = PEB[i].L;
                            if (HandleMouseDownAction(eventArguments, bViewBypassed, title))
                                return true;
                        }
                    }
                }

                // Same scan over QEB.
                Int32 tickStripsCount = QEB.Count;
                if (0 < tickStripsCount)
                {
                    for (Int32 i = tickStripsCount - 1; 0 <= i; i--)
                    {
                        if (QEB[i].L != null)
                        {
                            TitleBase title = QEB[i].L;
                            if (HandleMouseDownAction(eventArguments, bViewBypassed, title))
                                return true;
                        }
                    }
                }

                Int32 annoCount = B.JW.Count;
                // Only annotations with m_bBehind false are tested here, last in the list first;
                // behind ones wait until after the series. While LEB equals ZD.C, no annotation is
                // tested at either point.
                if (LEB != ZD.C && 0 < annoCount)
                {
                    for (Int32 i = annoCount - 1; 0 <= i; i--)
                    {
                        AnnotationXY anno = B.JW[i];
                        if (anno.m_bBehind == false)
                        {
                            if (HandleMouseDownAction(eventArguments, bViewBypassed, anno))
                                return true;
                        }
                    }
                }


                // Check line cursor.
                Int32 cursorCount = m_listCursors.Count;
                // Cursors are scanned in list order, unlike most collections here; those with
                // m_bBehind true are left for the later pass.
                for (Int32 cursorI = 0; cursorI < cursorCount; cursorI++)
                {
                    if (m_listCursors[cursorI].m_bBehind == false)
                    {
                        if (HandleMouseDownAction(eventArguments, bViewBypassed, m_listCursors[cursorI]))
                            return true;
                    }
                }

                Int32 eventMarkerCount = m_listChartEventMarkers.Count;
                // Chart-level event markers are tested from the end of the list.
                for (Int32 markerI = eventMarkerCount - 1; 0 <= markerI; markerI--)
                {
                    if (HandleMouseDownAction(eventArguments, bViewBypassed, m_listChartEventMarkers[markerI]))
                        return true;
                }

                // The same B.BQC() list feeds both the series marker checks and the series hit
                // test below, so both use the same order.
                IList<SeriesBaseXY> seriesList = B.BQC();
                // Check series event markers.
                foreach (SeriesBaseXY series in seriesList)
                {
                    IList<SeriesEventMarker> seriesMarkers = null;
                    // Only these three series kinds contribute markers; any other kind leaves
                    // seriesMarkers null and is skipped. The type checks run in this order, so the
                    // first matching base decides which list is used.
                    if (series is PointLineSeriesBase)
                    {
                        seriesMarkers = (series as PointLineSeriesBase).m_listSeriesEventMarkers;
                    }
                    else if (series is StockSeries)
                    {
                        seriesMarkers = (series as StockSeries).m_listSeriesEventMarkers;
                    }
                    else if (series is HighLowSeriesBase)
                    {
                        seriesMarkers = (series as HighLowSeriesBase).m_listSeriesEventMarkers;
                    }

                    if (seriesMarkers != null)
                    {

                        eventMarkerCount = seriesMarkers.Count;
                        for (Int32 markerI = eventMarkerCount - 1; 0 <= markerI; markerI--)
                        {
                            if (HandleMouseDownAction(eventArguments, bViewBypassed, seriesMarkers[markerI]))
                                return true;
                        }
                    }
                }


                // Check YAxis
                if (m_listYAxes != null)
                {
                    foreach (AxisY axis in (m_listYAxes as IEnumerable<AxisY>))
                    {
                        // TM is reset just before each axis is tested, so only axes reached before
                        // a hit get reset; axes after the hitting one keep their old value.
                        axis.TM = 0;
                        if (HandleMouseDownAction(eventArguments, bViewBypassed, axis))
                            return true;

                    }
                }

                // Check XAxis
                if (m_listXAxes != null)
                {
                    foreach (AxisX axis in (m_listXAxes as IEnumerable<AxisX>))
                    {
                        axis.TM = 0;
                        if (HandleMouseDownAction(eventArguments, bViewBypassed, axis))
                            return true;
                    }
                }

                // Check LineSeriesBase
                Boolean itemHit = false;
                // The capacity is preset to the series count, the most entries the list can hold.
                List<SeriesBaseXY> selectedSeriesList = new List<SeriesBaseXY>(seriesList.Count);
                Band selectedSeriesBand = null;
                SeriesBaseXY selectedOtherSeries = null;

                // Unlike the earlier loops, this one keeps going after a hit, so several series
                // can react to one press. Only a qualifying band stops it early.
                foreach (SeriesBaseXY series in (seriesList as IEnumerable<SeriesBaseXY>))
                {

                    if (HandleMouseDownAction(eventArguments, bViewBypassed, series))
                    {
                        itemHit = true;

                        // Select only band if band is selected or otherwise only the first selected item.
                        if (selectedSeriesBand == null && series is Band && (series as Band).ZU && series.K != MouseItemBase.ObjectMouseState.Idle)
                        {
                            // A band wins when ZU is true and its mouse state is no longer Idle.
                            // The loop stops here, so later series are never tested.
                            selectedSeriesBand = (series as Band);
                            break;
                        }
                        else if (selectedOtherSeries == null)
                        {
                            // Otherwise the first series that reports a hit is remembered, and
                            // later hits do not replace it.
                            selectedOtherSeries = series;
                        }

                        // A series in the Selecting state is passed to the chart manager's BB, but
                        // only when a chart manager exists.
                        if (series.K == MouseItemBase.ObjectMouseState.Selecting)
                        {
                            if (B.m_chartManager != null)
                                B.m_chartManager.BB(B, this, series);
                        }

                        if (series != selectedOtherSeries && series != selectedSeriesBand)
                        {
                            selectedSeriesList.Add(series);
                        }
                    }
                }

                // If band was selected then select only it.
                if (selectedSeriesBand != null)
                {
                    // Every series except the band is set back to idle, so at most one series
                    // stays moused after the press.
                    foreach (SeriesBaseXY series in (seriesList as IEnumerable<SeriesBaseXY>))
                    {
                        if (series != selectedSeriesBand)
                            ViewBase.SetMousedItemToIdle((MouseItemBase)series);
                    }
                    return true;
                }

                // If other series was selected then select only it.
                if (selectedOtherSeries != null)
                {
                    // The same reset keeps only the first hit series active, even if later series
                    // also reacted to the press.
                    foreach (SeriesBaseXY series in (seriesList as IEnumerable<SeriesBaseXY>))
                    {
                        if (series != selectedOtherSeries)
                            ViewBase.SetMousedItemToIdle((MouseItemBase)series);
                    }
                    return true;
                }

                // Return if one of line series was selected.
                if (itemHit == true)
                {
                    // No need to handle view manipulation because series object is always under the graph view.
                    return true;
                }


                // A series held in VB.Item also ends handling here, before behind items or zoom
                // and pan are considered.
                if (VB.Item is SeriesBaseXY)
                    return true;


                // Check line cursor.
                for (Int32 i = 0; i < cursorCount; i++)
                {
                    // Second cursor pass: only cursors flagged as behind, tested in list order
                    // after all series.
                    if (m_listCursors[i].m_bBehind == true)
                    {
                        if (HandleMouseDownAction(eventArguments, bViewBypassed, m_listCursors[i]))
                            return true;
                    }
                }

                Int32 annoBehindCount = B.JW.Count;

                // Behind annotations are tested last to first, under the same LEB condition as the
                // front pass.
                if (LEB != ZD.C && 0 < annoBehindCount)
                {
                    // Check annotations (if behind).
                    for (Int32 i = annoBehindCount - 1; 0 <= i; i--)
                    {
                        AnnotationXY anno = B.JW[i];
                        if (anno.m_bBehind == true)
                        {
                            if (HandleMouseDownAction(eventArguments, bViewBypassed, anno))
                                return true;
                        }
                    }
                }
                // Any aspect ratio mode other than Off counts as on; it changes how the modifier
                // keys choose zoom directions below.
                Boolean bAspectRatioOn = false;
                if (m_zoomPanOptions.m_aspectRatio.m_aspectRatio != ViewAspectRatio.Off)
                    bAspectRatioOn = true;

                Boolean leftButtonPressed = false;
                Boolean rightButtonPressed = false;
                Boolean shiftPressed = false;
                Boolean ctrlPressed = false;

                leftButtonPressed = (eventArguments.LeftButton == MouseButtonState.Pressed);
                rightButtonPressed = (eventArguments.RightButton == MouseButtonState.Pressed);

                // A modifier counts only when its option is enabled and its bit is set in B.DZC();
                // for example, Shift held with m_bShiftEnabled false gives false.
                shiftPressed = (m_zoomPanOptions.m_bShiftEnabled &&
                                         (B.DZC() & ModifierKeys.Shift) != 0);
                ctrlPressed = (m_zoomPanOptions.m_bCtrlEnabled &&
                               (B.DZC() & ModifierKeys.Control) != 0);

                // IDD receives the event before any map, zoom or pan handling.
                IDD(eventArguments);

                if (m_map != null && m_map.PI != null)
                {
                    // Handle Tile foreground layer show/hide
                    if (leftButtonPressed)
                    {
                        // This call does not end handling, so the zoom and pan checks below still
                        // run after it.
                        m_map.SXB(m_map.PI, m_map.m_iMouseOverMapItemLayer);
                    }
                }

                // Zoom applies when the pressed button is the one mapped to Zoom. VB.Item is
                // cleared as soon as this branch is entered, even when the pointer is outside the
                // graph.
                if ((m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction.Zoom && leftButtonPressed != false)
                    || (m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction.Zoom && rightButtonPressed != false))
                {
                    VB.Item = null;
                    // Mouse is inside graph!
                    if (mouseX >= m_iMarginLeft && mouseX < B.SZ - m_iMarginRight && mouseY >= m_iMarginTop && mouseY < B.RZ - m_iMarginBottom)
                    {
                        // Shift zooms horizontally and Ctrl vertically. With the aspect ratio on,
                        // either key turns on both directions, so Shift alone zooms both axes.
                        Boolean zoomHorizontal = false;
                        Boolean zoomVertical = false;

                        if (shiftPressed == true)
                        {
                            zoomHorizontal = true;
                        }
                        if (ctrlPressed == true)
                        {
                            zoomVertical = true;
                        }
                        if (bAspectRatioOn == true)
                        {
                            if (shiftPressed || ctrlPressed)
                            {
                                zoomHorizontal = true;
                                zoomVertical = true;
                            }
                        }

                        if (zoomHorizontal || zoomVertical)
                        {
                            // With a modifier held, a single step zoom by m_dZoomFactor is applied
                            // around m_pnMouseDownCoord, and LEB is set to ZD.C.
                            LEB = ZD.C;
                            CED(m_pnMouseDownCoord, m_zoomPanOptions.m_dZoomFactor, zoomHorizontal, zoomVertical, false, false);
                        }
                        else
                        {
                            // Check if GraphView title is being hit.
                            Boolean bTreatAsZoomRect = true;
                            // Without modifiers, ZX is tested first, and EY only when ZX is null.
                            // Mouse interaction is switched on just for this test, then switched
                            // off again. O and CO are reset so the annotation stays unlocked. A
                            // hit on it suppresses the zoom rectangle.
                            if (B.ZX != null)
                            {
                                AnnotationXY title = B.ZX;
                                title.m_bMouseInteraction = true;
                                if (HandleMouseDownAction(eventArguments, bViewBypassed, (MouseItemBase)B.ZX))
                                    bTreatAsZoomRect = false;
                                title.m_bMouseInteraction = false;
                                //undo the mouselocking that came from the a mouse down in the annotation
                                
                                title.O = false;
                                title.CO = AnnotationBase.PB.A;
                            }
                            else if (B.EY != null)
                            {
                                AnnotationXY title = B.EY;
                                title.m_bMouseInteraction = true;
                                if (HandleMouseDownAction(eventArguments, bViewBypassed, (MouseItemBase)title))
                                    bTreatAsZoomRect = false;
                                title.m_bMouseInteraction = false;
                                //undo the mouselocking that came from the a mouse down in the annotation
                                
                                title.O = false;
                                title.CO = AnnotationBase.PB.A;
                            }
                            if (bTreatAsZoomRect == true)
                            {
                                // The rectangle start point is stored, the cursor becomes a cross,
                                // and LEB is set to ZD.C.
                                m_pointMouseZoomStart = new PointInt(mouseX, mouseY);
                                NOB(MouseCursors.Cross);
                                LEB = ZD.C;
                            }
                        }

                        // GFB and HFB are emptied on every inside-graph press on this path, and
                        // the press counts as handled even when the title took it.
                        GFB = RectangleF.Empty;
                        HFB = RectangleF.Empty;
                        return true;
                    }
                }
                // The other button gives the reverse zoom, with 1 / m_dZoomFactor as the factor; a
                // factor of 2 becomes 0.5. This only happens with a modifier held. Otherwise
                // control falls through to the pan check. Here, all four bounds are strict.
                if ((m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction.Zoom && rightButtonPressed != false)
                    || (m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction.Zoom && leftButtonPressed != false))
                {
                    VB.Item = null;
                    // Mouse is inside graph!
                    if (mouseX > m_iMarginLeft && mouseX < B.SZ - m_iMarginRight && mouseY > m_iMarginTop && mouseY < B.RZ - m_iMarginBottom)
                    {

                        Boolean zoomHorizontal = false;
                        Boolean zoomVertical = false;

                        if (shiftPressed == true)
                        {
                            zoomHorizontal = true;
                        }
                        if (ctrlPressed == true)
                        {
                            zoomVertical = true;
                        }
                        if (bAspectRatioOn == true)
                        {
                            if (shiftPressed || ctrlPressed)
                            {
                                zoomHorizontal = true;
                                zoomVertical = true;
                            }
                        }


                        if (zoomHorizontal || zoomVertical)
                        {
                            LEB = ZD.C;
                            CED(m_pnMouseDownCoord, (1.0 / m_zoomPanOptions.m_dZoomFactor), zoomHorizontal, zoomVertical, false, false);
                            return true;
                        }
                    }


                }

                if ((m_zoomPanOptions.m_mouseButtonActionLeft == MouseButtonAction.Pan && leftButtonPressed != false)
                    || (m_zoomPanOptions.m_mouseButtonActionRight == MouseButtonAction.Pan && rightButtonPressed != false))
                {
                    // Pan branch: VB.Item is cleared even if the pointer turns out to be outside
                    // the graph.
                    VB.Item = null;

                    // Mouse is inside graph!
                    if (mouseX > m_iMarginLeft && mouseX < B.SZ - m_iMarginRight && mouseY > m_iMarginTop && mouseY < B.RZ - m_iMarginBottom)
                    {
                        // Pan start point and every axis minimum and maximum are recorded. The
                        // dictionaries must be cleared first, because Dictionary.Add throws on a
                        // key that is already present.
                        m_pointPanStart = new PointInt(mouseX, mouseY);
                        m_dictPanStartAxisMinimums.Clear();
                        m_dictPanStartAxisMaximums.Clear();

                        if (m_listXAxes != null)
                        {
                            foreach (AxisX axis in (m_listXAxes as IEnumerable<AxisX>))
                            {
                                m_dictPanStartAxisMinimums.Add((AxisBase)axis, axis.m_dMinimum);
                                m_dictPanStartAxisMaximums.Add((AxisBase)axis, axis.m_dMaximum);
                            }
                        }
                        if (m_listYAxes != null)
                        {
                            foreach (AxisY axis in (m_listYAxes as IEnumerable<AxisY>))
                            {
                                m_dictPanStartAxisMinimums.Add((AxisBase)axis, axis.m_dMinimum);
                                m_dictPanStartAxisMaximums.Add((AxisBase)axis, axis.m_dMaximum);
                            }
                        }
                        // LEB is set to ZD.I, and the map, if one exists, gets the pan start point
                        // through JYB.
                        LEB = ZD.I;
                        if (m_map != null)
                            m_map.JYB(m_pointPanStart);


                        return true;
                    }
                }


                // Reached when no element and no zoom or pan action claimed the press.
                return false;




            }





        }
    }
