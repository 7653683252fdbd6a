/*
 * Renders one XY frame of the chart during a zoom animation step. paintZoomAnimation2 drives the
 * pass. It re-binds axes to the view and rebuilds scale breaks. It recounts series, annotations,
 * cursors and event markers, recomputes margins, segment layout and the graph rectangle, and then
 * draws the map, grids, grid bands, per-axis content and the zoom rectangles. After zoomAnimation
 * it stops early when the view or its axes are missing. It finishes through renderXY_Complete when
 * the graph area has no size, rendering is suspended, or no X axis has primary grid segments.
 * xAxisDrawing sets the renderer clip for one X axis, splitting a sweeping axis into two parts,
 * and hands each part to renderXG or renderXGEfast. renderXG temporarily overwrites the shared
 * margin fields and clip rectangle per grid segment and restores them afterwards.
 */
using RightToLeftZoomAction = Arction.Wpf.Charting.RightToLeftZoomActionXY;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Maps;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.ViewXY;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        #region Private functions.

        private void paintZoomAnimation2()
        {
            // InitializeXYDraw and zoomAnimation run before any null check, so both run even when
            // there is no XY view and the method returns right after.
            m_rd.InitializeXYDraw();
            zoomAnimation();
            if (m_viewXY == null)
                return;

            // The view is re-bound when another chart owns it; each X and Y axis below is likewise
            // bound to the view.
            if (m_viewXY.OwnerChart != this)
                m_viewXY.SetOwner(this);

            // Without at least one X and one Y axis nothing can be laid out, so the method returns
            // here without calling renderXY_Complete, which leaves pending updates unapplied.
            if (m_viewXY.m_listXAxes == null || m_viewXY.m_listXAxes.Count < 1 ||
                m_viewXY.m_listYAxes == null || m_viewXY.m_listYAxes.Count < 1)
                return;

            // Becomes true when any visible X or Y axis has a logarithmic scale type; hidden axes
            // are ignored.
            bool bLogarithmic = false;

            // Process X Axes.
            if (m_viewXY.m_listXAxes != null)
            {
                //check isLogarithmic 
                foreach (AxisX xAxis in m_viewXY.m_listXAxes)
                {
                    if (xAxis != null)
                        xAxis.SetOwner(m_viewXY);

                    if (xAxis.m_bVisible)
                        bLogarithmic |= (xAxis.m_scaleType == ScaleType.Logarithmic);

                    // Refresh scale breaks.
                    if (xAxis.m_listScaleBreaks != null)
                        ExtensionsClass.Free<ScaleBreak>(xAxis.m_listScaleBreaks);
                    double udblDummy;
                    // Scale breaks are rebuilt over the full double range on every pass, after the
                    // old list has been released through ExtensionsClass.Free. Both out values go
                    // into one throwaway variable because only the returned list is kept.
                    xAxis.m_listScaleBreaks = xAxis.GetScaleBreaks(double.MinValue, double.MaxValue, out udblDummy, out udblDummy, true);
                }
            }

            // Process Y Axes.
            if (m_viewXY.m_listYAxes != null)
            {
                //check isLogarithmic 
                foreach (AxisY yAxis in m_viewXY.m_listYAxes)
                {
                    if (yAxis != null)
                        yAxis.SetOwner(m_viewXY);

                    if (yAxis.m_bVisible)
                        bLogarithmic |= (yAxis.m_scaleType == ScaleType.Logarithmic);
                }
            }

            // The aspect ratio field itself is set to Off, so the setting stays off after this
            // frame. For example, one visible logarithmic Y axis is enough to turn off an active
            // aspect ratio lock.
            if (bLogarithmic && m_viewXY.m_zoomPanOptions != null && m_viewXY.m_zoomPanOptions.m_aspectRatio != null &&
                m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio != ViewAspectRatio.Off)
            {
                m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio = ViewAspectRatio.Off;
            }

            // Point count limits are read from wtenj and wtenp and passed unchanged to
            // renderXY_Layout.
            int uiMaxPointCountPerSeries = wtenj;
            int uiMaxPointCountOnStack = wtenp;
            int uiCountVisibleSeries = 0;
            IList<SeriesBaseXY> allSeries = m_viewXY.GetAll2DSeries();
            int uiCountSeries = allSeries.Count;
            // Counts visible series and caches, for each point/line series, its event marker
            // count, which is 0 when the marker list is null.
            foreach (SeriesBaseXY baseSeries in allSeries)
            {
                if (baseSeries.m_bVisible)
                    uiCountVisibleSeries++;

                if (baseSeries is PointLineSeriesBase)
                {
                    PointLineSeriesBase pointLineSeries = baseSeries as PointLineSeriesBase;
                    pointLineSeries.m_uiMarkerEventsCount = pointLineSeries.m_listSeriesEventMarkers != null ? pointLineSeries.m_listSeriesEventMarkers.Count : 0;
                }
            }

            // Set when the total or visible series count differs from the previous pass. For
            // example, hiding one of five series keeps the total at 5 but drops the visible count
            // from 5 to 4, which sets the flag.
            bool bSeriesIdsChanged = (m_viewXY.m_uiSeriesCount != uiCountSeries || m_viewXY.m_iCountVisibleSeries != uiCountVisibleSeries);
            m_viewXY.m_uiSeriesCount = uiCountSeries;
            m_viewXY.m_iCountVisibleSeries = uiCountVisibleSeries;

            // With equal lengths, the lists are compared position by position by reference, so a
            // replaced or reordered series also sets the flag. With unequal lengths only the count
            // test above decides.
            if (m_viewXY.m_listSeries2D != null && m_viewXY.m_listSeries2D.Count == allSeries.Count)
            {
                for (int i = 0; i < m_viewXY.m_listSeries2D.Count; i++)
                {
                    if (m_viewXY.m_listSeries2D[i] != allSeries[i])
                    {
                        bSeriesIdsChanged = true;
                        break;
                    }
                }
            }
            // Stored so that the next pass compares against this frame's series list.
            m_viewXY.m_listSeries2D = allSeries;

            // Series draw data is dropped when a series restore is requested or the series set
            // changed, so it is rebuilt for the current series.
            if (m_viewXY.m_restoreOptions.HasFlag(RestoreOptions.Series) || bSeriesIdsChanged)
            {
                m_viewXY.FreeDrawDataSeries();
            }

            // Cached counts of annotations, cursors and chart event markers; each is 0 when its
            // list is null.
            m_viewXY.m_uiCountAnnotations = m_viewXY.m_listAnnotations != null ? m_viewXY.m_listAnnotations.Count : 0;
            m_viewXY.m_uiCursorsCount = m_viewXY.m_listCursors != null ? m_viewXY.m_listCursors.Count : 0;
            m_viewXY.m_uiEventMarkersCount = m_viewXY.m_listChartEventMarkers != null ? m_viewXY.m_listChartEventMarkers.Count : 0;

            //Store ViewXYMargins
            int iPrevMarginLeft = m_viewXY.m_iMarginLeft;
            // The previous integer margins are kept for renderXY_Layout. The new ones are the
            // m_margins values truncated by the int cast, so 10.7 becomes 10.
            int iPrevMarginRigth = m_viewXY.m_iMarginRight;
            int iPrevMarginTop = m_viewXY.m_iMarginTop;
            int iPrevMarginBottom = m_viewXY.m_iMarginBottom;

            m_viewXY.m_iMarginLeft = (int)m_viewXY.m_margins.Left;
            m_viewXY.m_iMarginRight = (int)m_viewXY.m_margins.Right;
            m_viewXY.m_iMarginTop = (int)m_viewXY.m_margins.Top;
            m_viewXY.m_iMarginBottom = (int)m_viewXY.m_margins.Bottom;

            // wtefs, wteft, wtefu and wtefv take the values of wtefq, wtefr, wtemx and wtemz; the
            // same four assignments are repeated before the per-axis drawing loop.
            wtefs = wtefq;
            wteft = wtefr;
            wtefu = wtemx;
            wtefv = wtemz;

            // Title height is measured only for a visible, non-fixed-space title whose height is
            // still negative; once it holds a nonnegative value it is not measured again here.
            if (m_title != null && m_title.m_bVisible && !m_title.m_bFixedSpace && m_title.m_iHeight < 0)
            {
                m_title.m_iHeight = AxisBase.GetStringSize(m_title.m_strTitleText, m_title.m_font, m_title.m_dAngle, wtejf).Height;
            }

            // Both boundary calls use wtefr - wtemx - wtemz and wtejf. Series value boundaries are
            // computed again after layout, once margins may have changed.
            m_viewXY.GetDataBoundaries(wtefr - wtemx - wtemz, wtejf);
            m_viewXY.GetSeriesValueBoundaries(wtefr - wtemx - wtemz, wtejf);
            wteku.PrepareTitleOffsetFactors(m_viewXY, wtejf, wtefr, wtefq, 5, wteik);

            m_viewXY.m_segments = m_viewXY.GetGraphSegmentInfo();
            //y axes automated layouting depends on segment info so we need to make viewXY vars
            //autolayouted now since Calc.. seg info may alter margin left .etc
            int iErrorSegmentIndex = m_viewXY.CalcAutoLayoutAxes();
            // A nonnegative result is the index of a segment that a Y axis cannot be placed in.
            // The frame is aborted with a ChartException whose message ends with that index.
            if (iErrorSegmentIndex >= 0)
            {
                throw new ChartException(this, MessageType.InvalidSegmentForYAxis, ResourceStrings.GetString(5157) + iErrorSegmentIndex.ToString(), false);
            }
            // Layered is used when the view has no axis layout object.
            YAxesLayout enumYLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
            {
                enumYLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
            }
            // Segment info is taken again because CalcAutoLayoutAxes may have changed the margins
            // it depends on.
            m_viewXY.m_segments = m_viewXY.GetGraphSegmentInfo();

            // renderXY_Layout gets the margins from before this pass together with the point count
            // limits and the Y layout mode.
            renderXY_Layout(uiMaxPointCountPerSeries, uiMaxPointCountOnStack, iPrevMarginLeft, iPrevMarginRigth, iPrevMarginTop, iPrevMarginBottom, enumYLayout);

            if (m_viewXY.m_listYAxes != null)
            {
                foreach (AxisY yAxis in m_viewXY.m_listYAxes)
                {
                    // After layout, each Y axis clears its scale break update flag and resets its
                    // previous height to -1. Tick lists are kept only for axes with custom ticks
                    // enabled.
                    yAxis.m_bScaleBreakNeedsUpdate = false;
                    yAxis.m_iPreviousHeight = -1;

                    // Clear old manual YTicks. Otherwise scroll-sizing is not smooth.
                    if (!yAxis.m_bCustomTicksEnabled)
                        yAxis.m_listYTick = null;
                }
            }

            // Value boundaries and axis positions are refreshed after layout, and the renderer
            // margins are set from the view's final margins.
            m_viewXY.GetSeriesValueBoundaries(wtefr - wtemx - wtemz, wtejf);
            m_viewXY.UpdateAxisPositions();

            m_rd.SetMargins(m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginTop, m_viewXY.m_iMarginRight, m_viewXY.m_iMarginBottom);

            m_viewXY.m_rectLeftTop = m_viewXY.CalcXYRectangle();

            // A graph rectangle with zero or negative width or height cannot be drawn into. When
            // _featureNumbers[8] is positive, scrolling containers are prepared first and the
            // rectangle is recomputed. The information message appears only when margin
            // auto-adjust is off and both wtefr and wtefq exceed 1. The frame then finishes
            // without drawing.
            if (m_viewXY.m_rectLeftTop.Width <= 0 || m_viewXY.m_rectLeftTop.Height <= 0)
            {
                if (_featureNumbers[8] > 0)
                {
                    prepareScrollingDataContainers();
                }

                m_viewXY.m_rectLeftTop = m_viewXY.CalcXYRectangle();
                if (m_viewXY.m_axisLayout.m_bAutoAdjustMargins == false && 1 < wtefr && 1 < wtefq)
                    addMessage(MessageSeverity.Information, MessageType.InvalidPropertySetting, this, "Chart height and width are too small.\r\nYou should assign greater size values for more proper visualisation.", "", false, null);
                renderXY_Complete();
                return;
            }

            m_viewXY.m_segments = m_viewXY.GetGraphSegmentInfo();

            // Axis counts are recorded for the next timer round.
            m_viewXY.m_iPreviousTimerRoundYAxisCount = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
            m_viewXY.m_iPreviousTimerRoundXAxisCount = m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes.Count : 0;

            // The allocated rectangle first copies the full graph rectangle, and the border is
            // drawn against that.
            m_viewXY.m_rectLeftTopAllocated.X = m_viewXY.m_rectLeftTop.X;
            m_viewXY.m_rectLeftTopAllocated.Y = m_viewXY.m_rectLeftTop.Y;
            m_viewXY.m_rectLeftTopAllocated.Width = m_viewXY.m_rectLeftTop.Width;
            m_viewXY.m_rectLeftTopAllocated.Height = m_viewXY.m_rectLeftTop.Height;

            //Create Extra Clipping Area For ViewXY Border so that border is drawn inside Allocated Rect
            renderXY_ExtraClippingAreaForBorder();
            // Keeps the unshrunk graph rectangle; m_rectLeftTop is restored from it near the end
            // of the method.
            RectangleRD clipRectLarger = m_viewXY.m_rectLeftTop;
            renderXY_Border();

            // After the border is drawn, the allocated rectangle shrinks by 1 on every side: X=50,
            // W=400 becomes X=51, W=398, so its right edge moves from 450 to 449.
            m_viewXY.m_rectLeftTopAllocated.X = m_viewXY.m_rectLeftTop.X + 1;
            m_viewXY.m_rectLeftTopAllocated.Y = m_viewXY.m_rectLeftTop.Y + 1;
            m_viewXY.m_rectLeftTopAllocated.Width = m_viewXY.m_rectLeftTop.Width - 2;
            m_viewXY.m_rectLeftTopAllocated.Height = m_viewXY.m_rectLeftTop.Height - 2;

            // m_rectLeftTop moves by 1 but shrinks by only 1, which keeps its right and bottom
            // edges: X=50, W=400 becomes X=51, W=399, with the right edge still at 450.
            m_viewXY.m_rectLeftTop.X = m_viewXY.m_rectLeftTop.X + 1;
            m_viewXY.m_rectLeftTop.Y = m_viewXY.m_rectLeftTop.Y + 1;
            m_viewXY.m_rectLeftTop.Width = m_viewXY.m_rectLeftTop.Width - 1;
            m_viewXY.m_rectLeftTop.Height = m_viewXY.m_rectLeftTop.Height - 1;

            //Check GraphSegments
            bool bReeval = false;

            int currentTimerCountYAxes = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
            // A Y axis count change forces re-evaluation only in Stacked or Segmented layouts. In
            // Layered layout the stored count is left unchanged, so the mismatch is seen again on
            // the next pass.
            if (m_viewXY.m_uiCountSegmentsLayeredYAxes != currentTimerCountYAxes)
            {
                if (enumYLayout == YAxesLayout.Stacked || enumYLayout == YAxesLayout.Segmented)
                {
                    m_viewXY.m_uiCountSegmentsLayeredYAxes = currentTimerCountYAxes;
                    bReeval = true;
                }
            }

            int currentTimerCountXAxes = m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes.Count : 0;
            // Any change in the X axis count forces re-evaluation, and so does a segment info
            // change reported by CheckSegInfo.
            if (m_viewXY.m_uiCountSegmentsXAxes != currentTimerCountXAxes)
            {
                m_viewXY.m_uiCountSegmentsXAxes = currentTimerCountXAxes;
                bReeval = true;
            }

            bool bSegInfoChange = m_viewXY.CheckSegInfo();
            if (bSegInfoChange)
            {
                bReeval = true;
            }

            if (bReeval)
            {
                // The XY area layout is redone once, whichever of the three checks triggered it.
                renderXY_XYAreaLayout(false);
            }

            // Suspension is checked after layout but before any drawing, so sizes stay current
            // while nothing is drawn.
            if (isRenderingSuspended())
            {
                renderXY_Complete();
                return;
            }

            // Check if there are any series points inside graph.
            bool bSeriesPointsInside = false;
            if (m_viewXY.m_listXAxes != null)
            {
                // Grid boundaries are computed for every X axis without stopping at the first hit,
                // because the drawing below reads each axis's grid segments.
                foreach (AxisX xAxis in m_viewXY.m_listXAxes)
                {
                    xAxis.GetGridBoundaries(wtefr, wtefq, wtemx, wtemy, wtemz, wtena);
                    if (xAxis.m_gridSegments.Primary != null && 0 < xAxis.m_gridSegments.Primary.Count)
                    {
                        bSeriesPointsInside = true;
                    }
                }
            }

            // When no X axis has a primary grid segment, nothing is drawn and the frame finishes.
            if (bSeriesPointsInside == false)
            {
                renderXY_Complete();
                return;
            }

            bool bMapRenderedAtOnce = true;
            // The map is handled only when it exists and _featureNumbers[9] is positive. Layers
            // are updated and rendered only when the map type is not Off, but view size and
            // clipping are set either way.
            if (m_viewXY.m_map != null && _featureNumbers[9] > 0)
            {
                if (m_viewXY.m_map.m_mapType != Maps.Map.MapType.Off)
                {
                    m_viewXY.m_map.m_bMapProprtyModified |= isRenderingSuspended();
                    m_viewXY.m_map.UpdateLayers();
                    prepareMapMemory();
                    renderMapLayers();
                }
                m_viewXY.m_map.SetViewSize(wtefr, wtefq);
                setMapClipping(false);
                // A negative intensity-series layer index renders the map in one go. Otherwise
                // rendering is split and bMapRenderedAtOnce becomes false, which triggers
                // onXGridRenderingFinished per X axis and is passed to xAxisDrawing.
                if (m_viewXY.m_map.m_iRenderIntensitySeriesBeforeLayerIndex < 0)
                {
                    renderMapAll();
                }
                else
                {
                    bMapRenderedAtOnce = false;
                    renderMapWithIntensitySeries(true);
                }
                setMapClipping(true);
                finishMapRendering();
            }

            // The auto label locator is reset before any series or grid drawing of this frame.
            m_viewXY.m_autoLabelLocator.Reset();

            // Grids behind the series are clipped to the inner allocated rectangle.
            m_rd.SetClipRect(m_viewXY.m_rectLeftTopAllocated);

            if (m_viewXY.m_listXAxes != null)
            {
                foreach (AxisX xAxis in m_viewXY.m_listXAxes)
                {
                    // For triggering axes, only static displaced grids marked as behind are drawn
                    // here; the ones in front are drawn after each axis's own drawing. The minor
                    // grid is drawn only while the major grid is visible.
                    if (xAxis.m_enumScrollMode == XAxisScrollMode.Triggering && xAxis.m_triggering.m_staticXGridMajorOptions.m_bVisible)
                    {
                        if (xAxis.m_triggering.m_staticXGridMinorOptions.m_bVisible == true && xAxis.m_triggering.m_staticXGridMinorOptions.m_bBehind)
                        {
                            drawStaticSeriesDisplacedXGridNow(xAxis);
                        }
                        if (xAxis.m_triggering.m_staticXGridMajorOptions.m_bBehind)
                        {
                            drawStaticDisplacedXGridNow(xAxis);
                        }
                    }

                    if (bMapRenderedAtOnce == false && _featureNumbers[9] > 0)
                    {
                        onXGridRenderingFinished(xAxis);
                    }
                }
            }

            // Grid bands are skipped behind the series as soon as any X axis uses sweeping scroll
            // mode.
            bool bAddGridBands = true;
            int ucCountXAxes = m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes.Count : 0;
            for (int ucIndex = 0; ucIndex < ucCountXAxes; ucIndex++)
            {
                if (m_viewXY.m_listXAxes[ucIndex].m_enumScrollMode == XAxisScrollMode.Sweeping)
                    bAddGridBands = false;
            }

            // In BehindSeries order, bands and static grids are drawn before the per-axis content;
            // in FrontOfSeries order they are drawn after it.
            if (m_viewXY.m_axisLayout.m_gridVisibilityOrder == GridVisibilityOrder.BehindSeries)
            {
                //Draw static grid bands
                if (bAddGridBands)
                    drawGridBands(ucCountXAxes);

                //Draw static grids as bitmap
                drawStaticGrids(false, true);
            }

            // Line series.
            IList<PointLineSeriesBase> lineSeries = m_viewXY.GetAllLineSeries();

            // To force correct new color rendering, drop draw data for the (former) highlighted series.
            IList<HighLowSeriesBase> hlSeries = m_viewXY.GetAllHighLowSeries();
            // Line series drop their draw data only with Blink highlight and either a highlight
            // state other than None or an active highlight.
            foreach (PointLineSeriesBase series in lineSeries)
            {
                if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                {
                    if (series.m_highlightState != HighlightState.None || series.IsHighlighted())
                        series.FreeDrawData(false);
                }
            }
            foreach (HighLowSeriesBase series in hlSeries)
            {
                // High-low series drop their draw data with Blink highlight and a non-None state,
                // or whenever they are highlighted, whatever the highlight mode.
                if ((series.m_mouseHighlight == MouseOverHighlight.Blink && series.m_highlightState != HighlightState.None) || series.IsHighlighted())
                    series.FreeDrawData(false);
            }

            // Extended grid draw data is rebuilt each frame. Bands and constant lines are flagged
            // as bounds-changed, and band polyline caches are emptied.
            m_viewXY.m_listExtendedGridDrawData.Clear();

            if (m_viewXY.m_listBands != null)
            {
                foreach (Band band in m_viewXY.m_listBands)
                {
                    band.m_bBoundsChanged = true;
                    if (band.m_polyLineValues != null)
                    {
                        band.m_polyLineValues.Clear();
                    }

                    if (band.m_polyLinePoints != null)
                    {
                        band.m_polyLinePoints.Clear();
                    }
                }
            }

            if (m_viewXY.m_listConstantLineSeries != null)
            {
                foreach (ConstantLine constantLine in m_viewXY.m_listConstantLineSeries)
                {
                    constantLine.m_bBoundsChanged = true;
                }
            }

            if (m_viewXY.m_listCursors != null)
            {
                foreach (LineSeriesCursor cursor in m_viewXY.m_listCursors)
                {
                    // Cursor line margins are reset to a rectangle at (-1, -1) with zero size.
                    cursor.m_rectLineMargins = new RectangleRD(-1, -1, 0, 0);
                }
            }

            prepareChartAreaBorderColorRectangles();

            // The white rectangle in wtemm is built from the allocated rectangle only while wtemm
            // is null.
            if (wtemm == null)
            {
                m_rd.MakeRectangle(m_viewXY.m_rectLeftTopAllocated, 0, ColorRD.White, ColorRD.White, ref wtemm);
            }

            // bScrollingAxesPresent becomes true when any X axis has a scroll mode other than
            // None, and it is passed to updateScrollingInfo.
            bool bScrollingAxesPresent = false;
            wtefs = wtefq;
            wteft = wtefr;
            wtefu = wtemx;
            wtefv = wtemz;

            // First drawing pass per X axis, with udtForced false. A second, forced pass over the
            // same axes runs after renderXY_Complete.
            for (int i = 0; i < ucCountXAxes; i++)
            {
                AxisX xAxis = m_viewXY.m_listXAxes[i];
                bool bUseSweepingScrolling = xAxis.m_enumScrollMode == XAxisScrollMode.Sweeping;
                bScrollingAxesPresent |= xAxis.m_enumScrollMode != XAxisScrollMode.None;

                xAxisDrawing(bMapRenderedAtOnce, bAddGridBands, i, xAxis, bUseSweepingScrolling, false);
                // Static displaced grids not marked as behind are drawn right after their axis, on
                // top of its content.
                if (xAxis.m_triggering != null && xAxis.m_triggering.m_staticXGridMajorOptions != null && xAxis.m_triggering.m_staticXGridMajorOptions.m_bVisible)
                {
                    if (xAxis.m_triggering.m_staticXGridMinorOptions.m_bVisible == true && xAxis.m_triggering.m_staticXGridMinorOptions.m_bBehind == false)
                    {
                        drawStaticSeriesDisplacedXGridNow(xAxis);
                    }
                    if (xAxis.m_triggering.m_staticXGridMajorOptions.m_bBehind == false)
                    {
                        drawStaticDisplacedXGridNow(xAxis);
                    }
                }
            }

            if (m_viewXY.m_axisLayout.m_gridVisibilityOrder == GridVisibilityOrder.FrontOfSeries)
            {
                drawGridBands(ucCountXAxes);
                drawStaticGrids(false, true);
            }

            //Static Grids dynamic parts
            postponed_DrawSegmentDisplacedXStaticGrids();

            // Draws the dynamic parts of static grids after the per-axis drawing and postponed
            // displaced grids.
            drawStaticGrids(true, false);

            // The clip is cleared before completion so that later drawing is not limited to the
            // graph area.
            m_rd.SetClipRect(RectangleRD.Empty);

            renderXY_Complete();

            if (m_viewXY.m_listXAxes != null)
            {
                foreach (AxisX xAxis in m_viewXY.m_listXAxes)
                {
                    // Grid update flags are cleared only after the grids of this frame have been
                    // drawn.
                    xAxis.m_bGridNeedsUpdate = false;
                }
            }

            RectangleRD clipRectSmaller = m_rd.GetClipRect();
            m_rd.SetClipRect(clipRectSmaller);

            // When _featureNumbers[8] is positive, frame info is calculated before the scrolling
            // info update.
            if (_featureNumbers[8] > 0)
            {
                calculateFrameInfo();
                updateScrollingInfo(bScrollingAxesPresent);
            }

            // Zoom rectangles are drawn only while the mouse state is Zooming. The fill is drawn
            // first when its style is not None, then the outline draw data.
            if (m_viewXY.m_mouseInteractionState == MouseInteractionState.Zooming)
            {
                if (m_viewXY.m_rectZoomRect != RectangleRD.Empty)
                {
                    if (m_viewXY.m_zoomPanOptions.m_zoomRectFill.m_enumStyle != RectFillStyle.None)
                    {
                        // Fill zoom rectangle.
                        SetXYFill(m_viewXY.m_rectZoomRect, m_viewXY.m_zoomPanOptions.m_zoomRectFill, true, m_viewXY.m_rectLeftTop);
                    }

                    m_rd.DrawWithDrawData(m_viewXY.m_zoomRectDrawData);
                }

                // The right-to-left zoom rectangle needs both a non-empty rectangle and a
                // right-to-left action other than None; it draws both the zoom and zoom-in draw
                // data.
                if (m_viewXY.m_rectZoomIn != RectangleRD.Empty && m_viewXY.m_zoomPanOptions.m_rightToLeftZoomAction != RightToLeftZoomAction.None)
                {
                    if (m_viewXY.m_zoomPanOptions.m_zoomOutRectFill.m_enumStyle != RectFillStyle.None)
                    {
                        // Fill zoom rectangle.
                        SetXYFill(m_viewXY.m_rectZoomIn, m_viewXY.m_zoomPanOptions.m_zoomOutRectFill, true, m_viewXY.m_rectLeftTop);
                    }

                    m_rd.DrawWithDrawData(m_viewXY.m_zoomRectDrawData);
                    m_rd.DrawWithDrawData(m_viewXY.m_zoomInRectDrawData);
                }
            }

            // Undoes the 1-pixel shrink applied after border drawing.
            m_viewXY.m_rectLeftTop = clipRectLarger;
            // Map modification flags and wtemd are cleared only with a valid device and all map
            // data (water mask, depth map, rectangle grid) present.
            if (m_rd != null && m_rd.IsValidDevice() && m_viewXY != null && m_viewXY.m_listYAxes != null && m_viewXY.m_listXAxes != null && m_viewXY.m_map != null && m_viewXY.m_map.m_cdd_waterMask != null && m_viewXY.m_map.m_cdd_depthMap != null && m_viewXY.m_map.m_listRectGrid != null)
            {
                wtemd = false;
                m_viewXY.m_map.m_bMapProprtyModified = false;
            }

            for (int ucIndex = 0; ucIndex < ucCountXAxes; ucIndex++)
            {
                AxisX xAxis = m_viewXY.m_listXAxes[ucIndex];
                // Forced pass: every axis goes through renderXG instead of renderXGEfast.
                xAxisDrawing(bMapRenderedAtOnce, bAddGridBands, ucIndex, xAxis, xAxis.m_enumScrollMode == XAxisScrollMode.Sweeping, true);
            }

            if (_featureNumbers[8] > 0)
            {
                prepareScrollingDataContainers();
            }

            // A series-area mouse move is replayed at m_mousePosition so the data cursor follows the new
            // layout.
            if (m_rd != null && m_rd.IsValidDevice() && m_viewXY != null && m_viewXY.m_dataCursor != null && m_viewXY.m_dataCursor.m_bVisible && m_bHaveMousePosition)
            {
                // The data cursor is re-bound to the view before the stored mouse position is
                // replayed.
                PointFloat pointFloat = new PointFloat((float)m_mousePosition.X, (float)m_mousePosition.Y);
                m_viewXY.m_dataCursor.SetOwner(m_viewXY);
                postponed_onSeriesAreaMouseMove(m_viewXY.m_dataCursor, pointFloat, true);
            }

            // The resizing flag is cleared and unused resources are released at the end of a fully
            // drawn frame.
            m_viewXY.m_bResizing = false;

            m_viewXY.ReleaseUnusedResources();
        }

        void xAxisDrawing(bool udtMapRenderedAtOnce, bool udtAllXAxesStatic, int udtIndex, AxisX udtXAxis, bool udtSweeping, bool udtForced = false)
        {
            // Mode 1 draws the axis area in one part, and mode 2 splits a sweeping axis into two
            // parts. With minimum 0, maximum 100 and a 10% gap, udtPixRange is 10, so a scroll
            // position of 95 exceeds 90 and selects mode 2.
            int udtMode = 1;
            if (udtSweeping)
            {
                double udtRange = udtXAxis.m_dMaximum - udtXAxis.m_dMinimum;
                double udtPixRange = udtXAxis.m_dSweepingGapPercents * udtRange / 100;

                if (udtXAxis.m_dScrollPos > udtXAxis.m_dMaximum - udtPixRange)
                    udtMode = 2;

                if (udtMode == 1)
                {
                    // In mode 1 the whole allocated rectangle is used, grown back by 1 pixel on
                    // each side when the margin border is present.
                    udtXAxis.m_rectScroll1 = m_viewXY.m_rectLeftTopAllocated;

                    if (m_viewXY.m_tbMarginBorder.IsPresent())
                    {
                        udtXAxis.m_rectScroll1.X -= 1;
                        udtXAxis.m_rectScroll1.Y -= 1;
                        udtXAxis.m_rectScroll1.Width += 2;
                        udtXAxis.m_rectScroll1.Height += 2;
                    }

                    int segIndex = udtXAxis.m_iGridSegmentIndex;
                    // A valid grid segment index limits the clip vertically to that segment's top
                    // and bottom; otherwise the whole scroll rectangle is used.
                    if (segIndex >= 0 && segIndex < m_viewXY.m_segments.SegmentCount)
                    {
                        RectangleRD clipRect = new RectangleRD(udtXAxis.m_rectScroll1.Left, m_viewXY.m_segments.SegmentTops[segIndex], udtXAxis.m_rectScroll1.Width, m_viewXY.m_segments.SegmentBottoms[segIndex] - m_viewXY.m_segments.SegmentTops[segIndex]);
                        m_rd.SetClipRect(clipRect);
                    }
                    else
                    {
                        m_rd.SetClipRect(udtXAxis.m_rectScroll1);
                    }

                    if (udtForced)
                        renderXG(udtXAxis, 0, 1, udtXAxis.m_gridSegments.Primary, false, false);
                    else
                        renderXGEfast(0, 1, udtMapRenderedAtOnce, udtAllXAxesStatic, udtIndex, udtXAxis, udtXAxis.m_gridSegments.Primary);
                }
                else
                {
                    // Value where the first part starts. In the example above, 95 - 100 + 10 gives
                    // 5, and the first part spans from the pixel of 5 to the right margin.
                    double udtTimeMax = udtXAxis.m_dScrollPos - udtRange + udtPixRange;
                    udtXAxis.m_rectScroll1.X = MathRoutines.RoundToInt(udtXAxis.perFromVal(udtTimeMax, false, null));
                    udtXAxis.m_rectScroll1.Y = m_viewXY.m_rectLeftTopAllocated.Y;
                    udtXAxis.m_rectScroll1.Height = m_viewXY.m_rectLeftTopAllocated.Height;
                    // The width ends one pixel left of wtefr minus the view's right margin.
                    udtXAxis.m_rectScroll1.Width = wtefr - m_viewXY.m_iMarginRight - udtXAxis.m_rectScroll1.X - 1;

                    // On a reversed axis the first part runs instead from the left edge of the
                    // allocated rectangle to the pixel of udtTimeMax.
                    if (udtXAxis.m_bReversed)
                    {
                        float leftPixel = m_viewXY.m_rectLeftTopAllocated.X;
                        udtXAxis.m_rectScroll1.X = leftPixel;
                        udtXAxis.m_rectScroll1.Width = MathRoutines.RoundToInt(udtXAxis.perFromVal(udtTimeMax, false, null)) - leftPixel - 1;
                    }

                    udtXAxis.m_rectScroll1.Y = m_viewXY.m_rectLeftTopAllocated.Y;
                    udtXAxis.m_rectScroll1.Height = m_viewXY.m_rectLeftTopAllocated.Height;

                    if (m_viewXY.m_tbMarginBorder.IsPresent())
                    {
                        udtXAxis.m_rectScroll1.Y -= 1;
                        udtXAxis.m_rectScroll1.Height += 2;
                        udtXAxis.m_rectScroll1.Width += 1;
                    }

                    RectangleRD udtRectLeftTheFinalClipRect = m_viewXY.m_rectLeftTopAllocated;
                    // Gap width in pixels: with wtefr 700, margins 50 each and a 10% gap, (700 -
                    // 100) * 10 / 100 gives 60.
                    int udtiNoOfPixsToShowTrans = MathRoutines.RoundToInt((wtefr - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * udtXAxis.m_dSweepingGapPercents / 100);

                    if (udtXAxis.m_bReversed)
                    {
                        // Reversed: the second part starts at the pixel of the scroll position
                        // minus the range. Its width is reduced by the gap when that pixel minus
                        // the gap would pass the left edge.
                        int xRightPixel = MathRoutines.RoundToInt(udtXAxis.perFromVal(udtXAxis.m_dScrollPos - udtRange, false, null));
                        udtXAxis.m_rectScroll2.X = xRightPixel;
                        if (xRightPixel - udtiNoOfPixsToShowTrans < udtRectLeftTheFinalClipRect.Left)
                            udtXAxis.m_rectScroll2.Width = udtRectLeftTheFinalClipRect.Right - udtRectLeftTheFinalClipRect.Left - udtiNoOfPixsToShowTrans;
                        else
                            udtXAxis.m_rectScroll2.Width = udtRectLeftTheFinalClipRect.Right - xRightPixel;
                    }
                    else
                    {
                        // Not reversed: the second part starts at the left edge and ends at the
                        // pixel of the scroll position minus the range. When that pixel plus the
                        // gap passes the right margin edge, the start moves right by the
                        // overshoot.
                        int xRightPixel = MathRoutines.RoundToInt(udtXAxis.perFromVal(udtXAxis.m_dScrollPos - udtRange, false, null));
                        udtXAxis.m_rectScroll2.X = udtRectLeftTheFinalClipRect.X;
                        if (xRightPixel + udtiNoOfPixsToShowTrans > wtefr - m_viewXY.m_iMarginRight)
                        {
                            udtXAxis.m_rectScroll2.X = udtXAxis.m_rectScroll2.X + xRightPixel + udtiNoOfPixsToShowTrans - (wtefr - m_viewXY.m_iMarginRight);
                        }
                        udtXAxis.m_rectScroll2.Width = xRightPixel - udtXAxis.m_rectScroll2.X;
                    }

                    udtXAxis.m_rectScroll2.Y = udtRectLeftTheFinalClipRect.Y;
                    udtXAxis.m_rectScroll2.Height = udtRectLeftTheFinalClipRect.Height;

                    if (m_viewXY.m_tbMarginBorder.IsPresent())
                    {
                        udtXAxis.m_rectScroll2.X -= 1;
                        udtXAxis.m_rectScroll2.Y -= 1;
                        udtXAxis.m_rectScroll2.Height += 2;
                        udtXAxis.m_rectScroll2.Width += 1;
                    }

                    int segIndex = udtXAxis.m_iGridSegmentIndex;
                    if (segIndex >= 0 && segIndex < m_viewXY.m_segments.SegmentCount)
                    {
                        // The second part's segment clip still takes its horizontal span from the
                        // first part's rectangle.
                        RectangleRD clipRect = new RectangleRD(udtXAxis.m_rectScroll1.Left, m_viewXY.m_segments.SegmentTops[segIndex], udtXAxis.m_rectScroll1.Width, m_viewXY.m_segments.SegmentBottoms[segIndex] - m_viewXY.m_segments.SegmentTops[segIndex]);
                        m_rd.SetClipRect(clipRect);
                    }
                    else
                    {
                        m_rd.SetClipRect(udtXAxis.m_rectScroll1);
                    }

                    udtXAxis.m_iEdgePointIndex1 = 0;
                    // Part 1 goes through renderXG when forced or when its width is zero or less;
                    // the non-forced case passes true for bBehindAxes.
                    if (udtForced || udtXAxis.m_rectScroll1.Width <= 0)
                    {
                        renderXG(udtXAxis, 0, 2, udtXAxis.m_gridSegments.Primary, false, !udtForced);
                    }
                    else
                        renderXGEfast(0, 2, udtMapRenderedAtOnce, udtAllXAxesStatic, udtIndex, udtXAxis, udtXAxis.m_gridSegments.Primary);

                    // After part 1 is drawn, its rectangle is stretched vertically from 0 to
                    // wtefq.
                    udtXAxis.m_rectScroll1.Y = 0;
                    udtXAxis.m_rectScroll1.Height = wtefq;

                    m_rd.SetClipRect(RectangleRD.Empty);

                    int leftScreenId = udtXAxis.m_iGridSegmentIndex;
                    if (leftScreenId >= 0 && leftScreenId < m_viewXY.m_segments.SegmentCount)
                    {
                        RectangleRD clipRect2 = new RectangleRD(udtXAxis.m_rectScroll2.Left, m_viewXY.m_segments.SegmentTops[leftScreenId], udtXAxis.m_rectScroll2.Width, m_viewXY.m_segments.SegmentBottoms[leftScreenId] - m_viewXY.m_segments.SegmentTops[leftScreenId]);
                        m_rd.SetClipRect(clipRect2);
                    }
                    else if (0 < udtXAxis.m_rectScroll2.Width)
                    {
                        m_rd.SetClipRect(udtXAxis.m_rectScroll2);
                    }

                    // Part 2 uses the secondary grid segments and follows the same
                    // renderXG/renderXGEfast choice based on its own width.
                    if (udtForced || udtXAxis.m_rectScroll2.Width <= 0)
                        renderXG(udtXAxis, 1, 2, udtXAxis.m_gridSegments.Secondary, false, !udtForced);
                    else if (udtXAxis.m_rectScroll2.Width > 0)
                        renderXGEfast(1, 2, udtMapRenderedAtOnce, udtAllXAxesStatic, udtIndex, udtXAxis, udtXAxis.m_gridSegments.Secondary);

                    udtXAxis.m_rectScroll2.Height = wtefq;

                    m_rd.SetClipRect(RectangleRD.Empty);
                }
            }
            else
            {
                // Non-sweeping axes use one rectangle from calculateTimeRect and render only when
                // they have primary grid segments.
                udtXAxis.m_rectScroll1 = calculateTimeRect(udtXAxis);

                int leftScreenId = udtXAxis.m_iGridSegmentIndex;
                if (leftScreenId >= 0 && leftScreenId < m_viewXY.m_segments.SegmentCount)
                {
                    RectangleRD clipRect = new RectangleRD(udtXAxis.m_rectScroll1.Left, m_viewXY.m_segments.SegmentTops[leftScreenId], udtXAxis.m_rectScroll1.Width, m_viewXY.m_segments.SegmentBottoms[leftScreenId] - m_viewXY.m_segments.SegmentTops[leftScreenId]);
                    m_rd.SetClipRect(clipRect);
                }
                else
                {
                    m_rd.SetClipRect(udtXAxis.m_rectScroll1);
                }

                if (udtXAxis.m_gridSegments.Primary != null && 0 < udtXAxis.m_gridSegments.Primary.Count)
                {
                    // Margin fields are saved and restored around the render call so that
                    // per-segment margin changes do not leak into later axes.
                    int iMarginLeftOld = wtemx;
                    int iMarginRightOld = wtemz;
                    int iViewXY_MarginLeftOld = m_viewXY.m_iMarginLeft;
                    int iViewXY_MarginRightOld = m_viewXY.m_iMarginRight;

                    if (udtForced)
                        renderXG(udtXAxis, 0, 1, udtXAxis.m_gridSegments.Primary, false, false);
                    else
                        renderXGEfast(0, 1, udtMapRenderedAtOnce, udtAllXAxesStatic, udtIndex, udtXAxis, udtXAxis.m_gridSegments.Primary);

                    wtemx = iMarginLeftOld;
                    wtemz = iMarginRightOld;

                    m_viewXY.m_iMarginLeft = iViewXY_MarginLeftOld;
                    m_viewXY.m_iMarginRight = iViewXY_MarginRightOld;
                }
            }

            // Each axis leaves the clip cleared for the next caller.
            m_rd.SetClipRect(RectangleRD.Empty);
        }

        /// <summary>
        /// Renders the visible annotations of each grid segment of the given X axis.
        /// </summary>
        private void renderXG(AxisX xAxis, int iPart, int iPartCount, List<GridSegment> segments, bool bBehind, bool bBehindAxes)
        {
            // Nothing is done for null or empty segment lists. Otherwise the margin fields and
            // clip rectangle are saved here and restored after the loop.
            if (segments != null && 0 < segments.Count)
            {
                int iMarginLeftOld = wtemx;
                int iMarginRightOld = wtemz;
                int iViewXY_MarginLeftOld = m_viewXY.m_iMarginLeft;
                int iViewXY_MarginRightOld = m_viewXY.m_iMarginRight;
                RectangleRD clipRectOld = m_rd.GetClipRect();
                bool bSegmented = xAxis.UsesSegmentedGrid(iPart);

                for (int i = 0; i < segments.Count; i++)
                {
                    GridSegment segment = segments[i];
                    // Margins are set so that the segment fills the space between them: for
                    // segment Left 50 and Right 450 with wtefr 500, the left and right margins
                    // both become 50.
                    wtemx = m_viewXY.m_iMarginLeft = (int)segment.Rect.Left;
                    wtemz = m_viewXY.m_iMarginRight = (int)(wtefr - segment.Rect.Right);

                    RectangleRD rect;
                    // Part 0 records the segment index in m_iEdgePointIndex1 and part 1 in
                    // m_iEdgePointIndex2. A segmented grid gets the segment's horizontal span with
                    // m_rectScroll1's vertical span; otherwise the part's whole scroll rectangle
                    // is used.
                    if (iPart == 0)
                    {
                        xAxis.m_iEdgePointIndex1 = i;
                        if (bSegmented)
                            rect = new RectangleRD((int)segment.Rect.X, (int)xAxis.m_rectScroll1.Y, (int)segment.Rect.Width, (int)xAxis.m_rectScroll1.Height);
                        else
                            rect = xAxis.m_rectScroll1;
                    }
                    else
                    {
                        xAxis.m_iEdgePointIndex2 = i;
                        if (bSegmented)
                            rect = new RectangleRD((int)segment.Rect.X, (int)xAxis.m_rectScroll1.Y, (int)segment.Rect.Width, (int)xAxis.m_rectScroll1.Height);
                        else
                            rect = xAxis.m_rectScroll2;
                    }

                    // The segment passed to annotations assigned to this axis comes from
                    // getGridSegment for this part and index.
                    segment = getGridSegment(iPart, xAxis, i);

                    IList<AnnotationXY> annotations = m_viewXY.m_listAnnotations;
                    if (annotations != null)
                    {
                        foreach (AnnotationXY annotation in annotations)
                        {
                            // Annotations must be visible and match both the behind flag and the
                            // behind-axes flag.
                            if (annotation.m_bVisible && annotation.m_bBehind == bBehind && annotation.m_bRenderBehindAxes == bBehindAxes)
                            {
                                if (annotation.m_assignedXAxis != null)
                                {
                                    if (annotation.m_assignedXAxis == xAxis)
                                    {
                                        renderAnnotationXY(annotation.m_assignedXAxis.m_dMinimum, annotation.m_assignedXAxis.m_dMaximum, iPart, iPartCount, rect, annotation, segment);
                                    }
                                }
                                else
                                {
                                    // Annotations with no assigned axis use the first X axis's
                                    // range and no segment. They are rendered once per segment on
                                    // every axis whose drawing reaches this loop.
                                    renderAnnotationXY(m_viewXY.m_listXAxes[0].m_dMinimum, m_viewXY.m_listXAxes[0].m_dMaximum, iPart, iPartCount, rect, annotation, null);
                                }

                                // wteml gets each matching annotation at most once, including ones
                                // assigned to another axis that were not rendered in this call.
                                if (!wteml.Contains(annotation))
                                {
                                    wteml.Add(annotation);
                                }
                            }
                        }
                    }
                }

                wtemx = iMarginLeftOld;
                wtemz = iMarginRightOld;
                m_viewXY.m_iMarginLeft = iViewXY_MarginLeftOld;
                m_viewXY.m_iMarginRight = iViewXY_MarginRightOld;
                m_rd.SetClipRect(clipRectOld);
            }
        }

        private void renderXY_Complete()
        {
            // Runs only while wtenr is set. The flag is cleared first, so a second call does
            // nothing until it is set again. Pending updates are applied to entries 0 through
            // wtenp - 1 of wtenn.
            if (wtenr)
            {
                wtenr = false;
                for (int i = 0; i < wtenp; i++)
                {
                    wtenn[i].ApplyPendingUpdate();
                }
            }
        }

        #endregion
    }
}
