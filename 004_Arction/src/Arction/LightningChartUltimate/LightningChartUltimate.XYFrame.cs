/*
 * Draws one complete frame of the XY view from the view's current state. It first makes sure the
 * view and its axes have owners. It then computes segment info, axis layout and margins, and
 * shrinks the plot rectangle by one pixel. Next come the map and intensity layers, the triggering
 * lines drawn behind, and the background shapes. After that, each X axis in list order draws its
 * panels, grids, series, labels and overlays back to front; a sweeping axis splits into a dynamic
 * part and a wipe part. Last come the front shapes, restored Y axis alignments, free items, zoom
 * rectangles and the frame finish. Most draw calls clip to whatever rectangle was last passed to
 * m_rd.SetActiveArea, so the order of area changes and draw calls carries meaning.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Arction.LightningChartUltimate.Annotations;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.SeriesXY;
using Arction.LightningChartUltimate.Views.ViewXY;

namespace Arction.LightningChartUltimate
{
    #region LightningChartUltimate CLASS DECLARATION

    /// <summary>
    /// LightningChart Ultimate control.
    /// </summary>
    public sealed partial class LightningChartUltimate : UserControl, IChartNode
    {
        #region OTHER METHODS
        #region ProcessPreviousRenderCache()

        /// <summary>
        /// Renders a whole frame in one pass. Nothing is drawn when there is no XY view or when
        /// either the X or the Y axis list is null or empty. Nothing is drawn either when the
        /// margins leave a plot area of zero or negative size; in that case an error is reported
        /// instead.
        /// </summary>
        private void ProcessPreviousRenderCache()
        {
            // Rendering is set up before any check, so even a frame that draws nothing has passed
            // through InitRendering.
            InitRendering();
            if (m_viewXY == null)
            {
                return;
            }

            #region SET NODE OWNERS
            // A view without a parent or an owner chart is hooked to this control, so lookups
            // through ParentNode and OwnerChart made by later draw calls find the chart.
            if (m_viewXY.ParentNode == null || m_viewXY.OwnerChart == null)
            {
                m_viewXY.SetSubNodeOwners(this);
            }

            // Every layer below is driven by an X axis and draws Y axes, so a frame with an empty
            // or null axis list on either side ends here.
            if (
                (m_viewXY.m_listXAxes == null) ||
                (m_viewXY.m_listXAxes.Count < 1) ||
                (m_viewXY.m_listYAxes == null) ||
                (m_viewXY.m_listYAxes.Count < 1)
                )
            {
                return;
            }

            // Each axis that lacks an owner or parent is attached to the view, in the same way the
            // view itself was attached above.
            foreach (AxisX axis in m_viewXY.m_listXAxes)
            {
                if (axis.ParentNode == null || axis.OwnerChart == null)
                {
                    axis.SetSubNodeOwners(m_viewXY);
                }
            }

            foreach (AxisY axis in m_viewXY.m_listYAxes)
            {
                if (axis.ParentNode == null || axis.OwnerChart == null)
                {
                    axis.SetSubNodeOwners(m_viewXY);
                }
            }

            #endregion SET NODE OWNERS

            #region Upload
            {
                // The width, the Y axis count and the four margins are captured before the layout
                // pass. Comparing them afterwards shows whether UpdateAxesLayout or the segment
                // step changed any of them.
                int iOriginalWidth = m_iWidth;
                int iOriginalYAxesCount = m_iYAxesCount;

                int iOriginalMarginLeft = m_viewXY.m_iMarginLeft;
                int iOriginalMarginRight = m_viewXY.m_iMarginRight;
                int iOriginalMarginTop = m_viewXY.m_iMarginTop;
                int iOriginalMarginBottom = m_viewXY.m_iMarginBottom;

                // m_segmentInfo is recomputed after every step that can move margins or axes. The
                // later draw and populate calls then read segment data that matches the final
                // layout.
                m_viewXY.m_segmentInfo = m_viewXY.GetGraphSegmentInfo();

                #region Err
                // A non-negative result names the first Y axis whose segment setting is invalid.
                // That index is appended to the localized message of the exception, and the
                // exception stops the frame before anything is drawn.
                int iInvalidSegmentAxisIndex = m_viewXY.GetInvalidSegmentYAxisIndex();
                if (iInvalidSegmentAxisIndex >= 0)
                {
                    throw new ChartException(ErrorType.InvalidSegmentForYAxis, StringTable.Get(20649) + iInvalidSegmentAxisIndex.ToString(), DateTime.Now);
                }
                #endregion Err

                UpdateAxesLayout(true);

                m_viewXY.m_segmentInfo = m_viewXY.GetGraphSegmentInfo();

                // If any captured value differs after the layout pass, the margins are
                // recalculated once. Example: adding a third Y axis raises m_iYAxesCount from 2 to
                // 3, and SetAutoMargins runs.
                if (m_iWidth != iOriginalWidth ||
                    m_iYAxesCount != iOriginalYAxesCount ||
                    iOriginalMarginLeft != m_viewXY.m_iMarginLeft ||
                    iOriginalMarginTop != m_viewXY.m_iMarginTop ||
                    iOriginalMarginRight != m_viewXY.m_iMarginRight ||
                    iOriginalMarginBottom != m_viewXY.m_iMarginBottom)
                {
                    m_viewXY.SetAutoMargins();
                }

                // A pending default-value change forces a full margin, segment and layout pass.
                // The flag is then cleared, so the extra pass runs only once per change.
                if (m_bDefaultValueChanged)
                {
                    m_viewXY.SetAutoMargins();
                    m_viewXY.m_segmentInfo = m_viewXY.GetGraphSegmentInfo();
                    UpdateAxesLayout(true);
                    m_viewXY.m_segmentInfo = m_viewXY.GetGraphSegmentInfo();
                    m_bDefaultValueChanged = false;
                }

                // The renderer gets the final margins. GetMarginsRect then derives the default
                // plot rectangle from them.
                m_rd.MarginLeft = m_viewXY.m_iMarginLeft;
                m_rd.MarginTop = m_viewXY.m_iMarginTop;
                m_rd.MarginRight = m_viewXY.m_iMarginRight;
                m_rd.MarginBottom = m_viewXY.m_iMarginBottom;
                m_viewXY.m_marginsRectDefault = m_viewXY.GetMarginsRect();
                // A plot area with no width or height cannot be drawn. Rendering is ended, an
                // unspecified error is reported and the method returns. m_bRefreshPending is left
                // as it was, because it is cleared only near the end of the frame.
                if (m_viewXY.m_marginsRectDefault.Width <= 0 || m_viewXY.m_marginsRectDefault.Height <= 0)
                {
                    EndRendering();

                    ReportError(ErrorType.Unspecified, this, StringTable.Get(20678), "", false);

                    return;
                }

                m_viewXY.m_segmentInfo = m_viewXY.GetGraphSegmentInfo();
                // The current X and Y axis counts are stored in the view's previous-round fields.
                // Code that compares counts between rounds reads these values.
                m_viewXY.m_iPreviousTimerRoundYAxisCount = m_viewXY.m_listYAxes.Count;
                m_viewXY.m_iPreviousTimerRoundXAxisCount = m_viewXY.m_listXAxes.Count;

                // A fresh copy of the default rectangle; Rectangle is a struct, so later edits to
                // one do not touch the other.
                m_viewXY.m_marginsRect = new Rectangle(m_viewXY.m_marginsRectDefault.X, m_viewXY.m_marginsRectDefault.Y, m_viewXY.m_marginsRectDefault.Width, m_viewXY.m_marginsRectDefault.Height);

                SynchronizeDPI();

                // The un-inset default rectangle is kept in a local variable. It is written back
                // to the view at the end of the frame, after the one-pixel inset below has been
                // applied and used.
                Rectangle marginsRectDefault = m_viewXY.m_marginsRectDefault;

                ClearRenderArea();

                // The plot area is inset by one pixel on each side, and the default rectangle by
                // one pixel at its origin only. Example: a default of (50,30,900,400) becomes
                // m_marginsRect (51,31,898,398) and m_marginsRectDefault (51,31,899,399).
                m_viewXY.m_marginsRect = new Rectangle(m_viewXY.m_marginsRectDefault.X + 1, m_viewXY.m_marginsRectDefault.Y + 1, m_viewXY.m_marginsRectDefault.Width - 2, m_viewXY.m_marginsRectDefault.Height - 2);
                m_viewXY.m_marginsRectDefault = new Rectangle(m_viewXY.m_marginsRectDefault.X + 1, m_viewXY.m_marginsRectDefault.Y + 1, m_viewXY.m_marginsRectDefault.Width - 1, m_viewXY.m_marginsRectDefault.Height - 1);

                int iPreviousAxisCount = m_viewXY.m_listYAxes.Count;

                // When there is no axis layout object, Layered is assumed, which skips the
                // automatic segment step below.
                YAxesLayout axesLayout = YAxesLayout.Layered;
                if (m_viewXY.m_axisLayout != null)
                {
                    axesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
                }

                // Y axis segments are recomputed only when the Y axis count differs from the last
                // count seen and the layout is Stacked or Segmented. In Layered layout
                // m_iLastYAxisCount is not updated, so this check repeats on later frames.
                if (m_iLastYAxisCount != iPreviousAxisCount)
                {
                    if (axesLayout == YAxesLayout.Stacked || axesLayout == YAxesLayout.Segmented)
                    {
                        m_iLastYAxisCount = iPreviousAxisCount;
                        SetAutoYAxesSegments();
                    }
                }

                UpdateAxesPositions();

                // This flag stays true unless a map exists and gives a layer index of zero or
                // above. When it is false, the layer loop below skips RenderSeriesOfXAxis.
                // Intensity series are then drawn per X axis in the background loop instead.
                bool bDefaultRenderingToUsed = true;

                // With a map present, the chart is rendered inside an isolated raster operation.
                // The graphics state is reset around the intensity pass (with false before it and
                // true after it), and the map overlay is drawn last.
                if (m_viewXY.m_map != null)
                {
                    IsolateRasterOperation();
                    RenderChart();
                    ResetGraphicsState(false);

                    // A negative layer index selects the default intensity path. Any other value
                    // switches to layered intensity rendering and turns off default series drawing
                    // for this frame.
                    if (m_viewXY.m_map.m_iRenderIntensitySeriesBeforeLayerIndex < 0)
                    {
                        RenderIntensityDefault();
                    }
                    else
                    {
                        bDefaultRenderingToUsed = false;
                        RenderIntensityLayered();
                    }
                    ResetGraphicsState(true);

                    RenderMapOverlay();
                }

                // The label locator cache is cleared every frame, so label placement is worked out
                // again for the current layout. Afterwards the active area is set to the inset
                // plot area.
                m_viewXY.m_autoLabelLocator.ClearCache();
                m_rd.SetActiveArea(m_viewXY.m_marginsRect);

                //Static triggering lines background
                foreach (AxisX xAxis in m_viewXY.m_listXAxes)
                {
                    // This pass draws only the static triggering grid lines marked as behind, and
                    // only for axes in Triggering mode whose major lines are visible. Minor lines
                    // are drawn before major ones. Lines not marked as behind are drawn after each
                    // layer in the main loop.
                    if (xAxis.m_enumScrollMode == XAxisScrollMode.Triggering && xAxis.m_triggering.m_staticXGridMajorOptions.m_bVisible)
                    {
                        if (xAxis.m_triggering.m_staticXGridMinorOptions.m_bVisible && xAxis.m_triggering.m_staticXGridMinorOptions.m_bBehind == true)
                        {
                            RenderStaticTriggeringMinorLine(xAxis);
                        }
                        if (xAxis.m_triggering.m_staticXGridMajorOptions.m_bBehind == true)
                        {
                            RenderStaticTriggeringMajorLine(xAxis);
                        }
                    }
                    // When layered intensity rendering was chosen, each X axis draws its intensity
                    // series here, before shapes and before any layer content.
                    if (!bDefaultRenderingToUsed)
                    {
                        RenderIntensitySeriesOfXAxis(xAxis);
                    }
                }

                // Shapes are drawn in two passes, one here before the layers and one after all
                // layers. The boolean pair selects which group each pass draws.
                DrawShapes(false, true);

                IList<PointLineSeriesBase> allLineSeries = m_viewXY.GetAllLineSeries();
                IList<HighLowSeriesBase> allHighLowSeries = m_viewXY.GetAllHighLowSeries();
                // A Blink highlight is ended on any line series whose highlight state is not None
                // or whose refresh failed in the previous frame. This way no blink state carries
                // into the new frame.
                foreach (PointLineSeriesBase lineSeries in allLineSeries)
                {
                    if (lineSeries.m_mouseHighlight == MouseOverHighlight.Blink)
                    {
                        if (lineSeries.m_mouseHighlightState != MouseHighlightState.None || lineSeries.refreshfailedPrevFrame)
                        {
                            lineSeries.QuitBlink();
                        }
                    }
                }
                foreach (HighLowSeriesBase highLowBarSeries in allHighLowSeries)
                {
                    if (highLowBarSeries.m_mouseHighlight == MouseOverHighlight.Blink &&
                        highLowBarSeries.m_mouseHighlightState != MouseHighlightState.None ||
                        highLowBarSeries.refreshfailedPrevFrame
                        )
                    {
                        highLowBarSeries.QuitBlink();
                    }
                }

                // The set of shapes marked by the mouse is emptied each frame.
                m_viewXY.m_shapeMarkedByMouse.Clear();

                m_annotationsToBeRendered.Clear();

                // Visible annotations are split first by whether they are limited to the graph
                // margins and then by their behind flag. Both lists are sized to the total
                // annotation count, so adding to them never forces a resize.
                int iAnnotationCount = m_viewXY.m_listAnnotations.Count;
                List<AnnotationXY> listVisibleInsideGraphMarginsAnnotations = new List<AnnotationXY>(iAnnotationCount);
                List<AnnotationXY> listVisibleOutsideGraphMarginsAnnotations = new List<AnnotationXY>(iAnnotationCount);

                foreach (AnnotationXY annotationXY in m_viewXY.m_listAnnotations)
                {
                    if (annotationXY.m_bVisible)
                    {
                        if (annotationXY.m_bLimitInsideGraphMargins)
                        {
                            listVisibleInsideGraphMarginsAnnotations.Add(annotationXY);
                        }
                        else
                        {
                            listVisibleOutsideGraphMarginsAnnotations.Add(annotationXY);
                        }
                    }
                }


                // Both behind/over lists are rebuilt from scratch each frame. Annotations limited
                // to the margins are added before the others, so within each list those come
                // first.
                m_listBehindAnnotationsOutsideMargins.Clear();
                m_listOverAnnotationsOutsideMargins.Clear();
                foreach (AnnotationXY annotationXY in listVisibleInsideGraphMarginsAnnotations)
                {
                    if (annotationXY.m_bBehind)
                    {
                        m_listBehindAnnotationsOutsideMargins.Add(annotationXY);
                    }
                    else
                    {
                        m_listOverAnnotationsOutsideMargins.Add(annotationXY);
                    }
                }
                foreach (AnnotationXY annotationXY in listVisibleOutsideGraphMarginsAnnotations)
                {
                    if (annotationXY.m_bBehind)
                    {
                        m_listBehindAnnotationsOutsideMargins.Add(annotationXY);
                    }
                    else
                    {
                        m_listOverAnnotationsOutsideMargins.Add(annotationXY);
                    }
                }
                // The final render list holds all behind annotations, then all over annotations.
                // Example: A (inside, behind), B (outside, behind) and C (inside, over) end up in
                // the order A, B, C.
                m_annotationsToBeRendered.AddRange(m_listBehindAnnotationsOutsideMargins);
                m_annotationsToBeRendered.AddRange(m_listOverAnnotationsOutsideMargins);

                // The transparent area brush is created on the first frame only, from that frame's
                // plot rectangle, and the same brush is reused on later frames.
                if (m_transparentAreaBrush == null)
                {
                    m_transparentAreaBrush = m_rd.GetSolidFill(m_viewXY.m_marginsRect, 0, Color.White, Color.White);
                }

                // Set to true when any X axis scrolls in any mode. It is passed to
                // UpdateZoomPanEllipse after the layers are drawn.
                bool bScrollingXAxisFound = false;

                #region RENDERING of Series using advanced layered axes
                // Each X axis forms one layer, drawn in list order. Everything a later axis draws,
                // including its grids and panels, lands on top of what earlier axes drew.
                for (int iLayerIndex = 0; iLayerIndex < m_viewXY.m_listXAxes.Count; iLayerIndex++)
                {
                    AxisX xAxisCurrentLayer = m_viewXY.m_listXAxes[iLayerIndex];

                    bool bSeamlessBetweenRenders = false;
                    #region Layered rendering partial
                    // Only Sweeping mode splits the view, but every mode except None counts as
                    // scrolling.
                    if (xAxisCurrentLayer.m_enumScrollMode == XAxisScrollMode.Sweeping)
                    {
                        bSeamlessBetweenRenders = true;
                    }

                    if (xAxisCurrentLayer.m_enumScrollMode != XAxisScrollMode.None)
                    {
                        bScrollingXAxisFound = true;
                    }

                    if (bSeamlessBetweenRenders)
                    {
                        // Option 1 draws the whole axis range in one rectangle. Option 2 splits
                        // the view into a dynamic part and a wipe part. Option 2 is chosen once
                        // the scroll position has entered the sweeping gap at the end of the
                        // range. Example: with a minimum of 0, a maximum of 10 and a gap of 20
                        // percent, the viewing gap is 10 and the scrolling gap is 2. A scroll
                        // position of 9 is greater than 8, so option 2 is used.
                        int iScrollOption = 1;

                        double dViewingGap = xAxisCurrentLayer.m_dMaximum - xAxisCurrentLayer.m_dMinimum;
                        double dScrollingGap = xAxisCurrentLayer.m_dSweepingGapPercents * dViewingGap / 100.0;

                        if (xAxisCurrentLayer.m_dScrollPos > xAxisCurrentLayer.m_dMaximum - dScrollingGap)
                        {
                            iScrollOption = 2;
                        }

                        if (iScrollOption == 1)
                        {
                            // The layer's grid rectangle starts as the plot area. When the graph
                            // borders are not drawn over the series, it grows by one pixel on each
                            // side so the drawing reaches the border line.
                            xAxisCurrentLayer.xAxisGridRect = m_viewXY.m_marginsRect;
                            if (!m_viewXY.m_bGraphBordersOverSeries)
                            {
                                xAxisCurrentLayer.xAxisGridRect.X -= 1;
                                xAxisCurrentLayer.xAxisGridRect.Y -= 1;
                                xAxisCurrentLayer.xAxisGridRect.Width += 2;
                                xAxisCurrentLayer.xAxisGridRect.Height += 2;
                            }

                            m_rd.SetActiveArea(xAxisCurrentLayer.xAxisGridRect);

                            RenderMainXAxis(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, iLayerIndex);

                            m_rd.SetActiveArea(xAxisCurrentLayer.xAxisGridRect);
                            #region Sweeping iScrollOption 1
                            {
                                // Back-to-front order for one layer: the panel back, the Y axes,
                                // the background markers, the tick bands back, the minor then
                                // major grid back, the separators, the middle panel back, the X
                                // axis overlay, then the series. After the series come the items
                                // over them, the cache populations, the middle panel front, the
                                // separators front, the major then minor grid front, the overlay
                                // items, the X labels, the tick bands front and the panel front.
                                DrawPanel(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, 1, xAxisCurrentLayer.xAxisGridRect, true);

                                DrawYAxes(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.m_dMinimum, iScrollOption);

                                DrawBackgroundMarkers(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.m_dMinimum, iScrollOption);

                                // Tick bands and X labels are clipped to a full-height column over
                                // the grid rectangle's horizontal span, so they can be drawn above
                                // and below the plot area.
                                m_rd.SetActiveArea(new Rectangle(xAxisCurrentLayer.xAxisGridRect.X, 0, xAxisCurrentLayer.xAxisGridRect.Width, m_iHeightDIP));

                                DrawTickBands(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, true);

                                m_rd.SetActiveArea(xAxisCurrentLayer.xAxisGridRect);

                                DrawMinorGrid(xAxisCurrentLayer, RenderingEventHandlerTarget.Back, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.xAxisGridRect);

                                DrawMajorGrid(xAxisCurrentLayer, RenderingEventHandlerTarget.Back, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.xAxisGridRect);

                                DrawTickSeparators(xAxisCurrentLayer, RenderingEventHandlerTarget.Back, xAxisCurrentLayer.xAxisGridRect);

                                DrawMiddlePanel(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.xAxisGridRect, true);

                                DrawXAxisOverlay(xAxisCurrentLayer, xAxisCurrentLayer.xAxisGridRect);

                                m_rd.SetActiveArea(xAxisCurrentLayer.xAxisGridRect);

                                if (bDefaultRenderingToUsed)
                                {
                                    RenderSeriesOfXAxis(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.m_dMinimum, iScrollOption);
                                    RenderIntensitySeriesOfXAxis(xAxisCurrentLayer);
                                }

                                m_rd.SetActiveArea(xAxisCurrentLayer.xAxisGridRect);

                                DrawItemsOverSeries(xAxisCurrentLayer);

                                // Y axis labels and ticks are populated twice, once with true and
                                // once with false, with the Y grid populated between the two
                                // calls.
                                PopulateAxisCacheXGridAndXLabels(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.m_dMinimum, iScrollOption);

                                PopulateYAxisLabelsAndTicks(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.m_dMinimum, iScrollOption, true);

                                PopulateYGrid(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.m_dMinimum, iScrollOption);

                                PopulateYAxisLabelsAndTicks(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.m_dMinimum, iScrollOption, false);

                                DrawMiddlePanel(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.xAxisGridRect, false);

                                DrawTickSeparators(xAxisCurrentLayer, RenderingEventHandlerTarget.Front, xAxisCurrentLayer.xAxisGridRect);

                                m_rd.SetActiveArea(xAxisCurrentLayer.xAxisGridRect);

                                DrawMajorGrid(xAxisCurrentLayer, RenderingEventHandlerTarget.Front, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.xAxisGridRect);

                                DrawMinorGrid(xAxisCurrentLayer, RenderingEventHandlerTarget.Front, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.xAxisGridRect);

                                foreach (ChartOverlayItem overlayItem in m_viewXY.m_overlayItems)
                                {
                                    DrawOverlayItem(xAxisCurrentLayer.xAxisGridRect, overlayItem);
                                }

                                m_rd.SetActiveArea(new Rectangle(xAxisCurrentLayer.xAxisGridRect.X, 0, xAxisCurrentLayer.xAxisGridRect.Width, m_iHeightDIP));

                                DrawXAxisLabelsAndTicks(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0);

                                m_rd.SetActiveArea(new Rectangle(xAxisCurrentLayer.xAxisGridRect.X, 0, xAxisCurrentLayer.xAxisGridRect.Width, m_iHeightDIP));

                                DrawTickBands(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, false);

                                // The active area is reset to Rectangle.Empty before the front
                                // panel is drawn.
                                m_rd.SetActiveArea(Rectangle.Empty);
                                DrawPanel(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, 1, xAxisCurrentLayer.xAxisGridRect, false);
                            }
                            #endregion Sweeping iScrollOption 1
                        }
                        else
                        {
                            #region Sweeping iScrollOption 2
                            // dTemp is the value where the dynamic part begins. Continuing the
                            // example: 9 − 10 + 2 = 1, so the dynamic part starts at the X
                            // coordinate of value 1.
                            double dTemp = xAxisCurrentLayer.m_dScrollPos - dViewingGap + dScrollingGap;

                            xAxisCurrentLayer.xAxisGridRect.X = MathRoutines.RoundToInt(xAxisCurrentLayer.ValueToCoord(dTemp));
                            xAxisCurrentLayer.xAxisGridRect.Y = m_viewXY.m_marginsRect.Y;
                            xAxisCurrentLayer.xAxisGridRect.Height = m_viewXY.m_marginsRect.Height;
                            xAxisCurrentLayer.xAxisGridRect.Width = m_iWidthDIP - m_viewXY.m_iMarginRight - xAxisCurrentLayer.xAxisGridRect.X - 1;

                            // On a reversed axis the dynamic part runs from the left plot edge up
                            // to one pixel before the dTemp coordinate. Otherwise it runs from the
                            // dTemp coordinate to one pixel before the right margin. These
                            // assignments replace the X and Width set just above.
                            if (xAxisCurrentLayer.m_bReversed)
                            {
                                int iLeftX = m_viewXY.m_marginsRect.X;
                                xAxisCurrentLayer.xAxisGridRect.X = iLeftX;

                                xAxisCurrentLayer.xAxisGridRect.Width = MathRoutines.RoundToInt(xAxisCurrentLayer.ValueToCoord(dTemp)) - iLeftX - 1;
                            }
                            else
                            {
                                xAxisCurrentLayer.xAxisGridRect.X = MathRoutines.RoundToInt(xAxisCurrentLayer.ValueToCoord(dTemp));
                                xAxisCurrentLayer.xAxisGridRect.Width = m_iWidthDIP - m_viewXY.m_iMarginRight - xAxisCurrentLayer.xAxisGridRect.X - 1;
                            }

                            xAxisCurrentLayer.xAxisGridRect.Y = m_viewXY.m_marginsRect.Y;
                            xAxisCurrentLayer.xAxisGridRect.Height = m_viewXY.m_marginsRect.Height;

                            // Without borders over the series, the dynamic rectangle grows one
                            // pixel up, two in height and one in width. It does not grow to the
                            // left, so it does not overlap the wipe part's edge.
                            if (!m_viewXY.m_bGraphBordersOverSeries)
                            {
                                xAxisCurrentLayer.xAxisGridRect.Y -= 1;
                                xAxisCurrentLayer.xAxisGridRect.Height += 2;
                                xAxisCurrentLayer.xAxisGridRect.Width += 1;
                            }

                            Rectangle marginsRect = m_viewXY.m_marginsRect;

                            // The sweeping gap in pixels is a percentage of the width between the
                            // left and right margins. Example: a width of 1000 with margins of 50
                            // and 50 and a gap of 20 percent gives RoundToInt(900 × 0.2) = 180.
                            int iSweepingGapPixels = MathRoutines.RoundToInt((m_iWidthDIP - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * xAxisCurrentLayer.m_dSweepingGapPercents / 100.0);

                            if (xAxisCurrentLayer.m_bReversed)
                            {
                                // On a reversed axis the wipe part starts at the coordinate of
                                // (scroll position − viewing gap). If that start minus the gap
                                // would fall left of the plot area, the width becomes the plot
                                // width minus the gap. Otherwise the wipe part reaches to the
                                // right plot edge.
                                int iRight = MathRoutines.RoundToInt(xAxisCurrentLayer.ValueToCoord(xAxisCurrentLayer.m_dScrollPos - dViewingGap));

                                xAxisCurrentLayer.xAxisGrid_exFillRect.X = iRight;

                                if (iRight - iSweepingGapPixels < marginsRect.Left)
                                {
                                    xAxisCurrentLayer.xAxisGrid_exFillRect.Width = marginsRect.Right - marginsRect.Left - iSweepingGapPixels;
                                }
                                else
                                {
                                    xAxisCurrentLayer.xAxisGrid_exFillRect.Width = marginsRect.Right - iRight;
                                }
                            }
                            else
                            {
                                // On a normal axis the wipe part starts at the left plot edge and
                                // ends at iRight. It is pushed right by however much iRight plus
                                // the gap overruns the right margin. Example: a right limit of
                                // 950, an iRight of 800 and a gap of 180 give an overrun of 30, so
                                // X moves from 50 to 80 and the width is 720.
                                int iRight = MathRoutines.RoundToInt(xAxisCurrentLayer.ValueToCoord(xAxisCurrentLayer.m_dScrollPos - dViewingGap));

                                xAxisCurrentLayer.xAxisGrid_exFillRect.X = marginsRect.X;

                                if (iRight + iSweepingGapPixels > m_iWidthDIP - m_viewXY.m_iMarginRight)
                                {
                                    xAxisCurrentLayer.xAxisGrid_exFillRect.X += iRight + iSweepingGapPixels - (m_iWidthDIP - m_viewXY.m_iMarginRight);
                                }
                                xAxisCurrentLayer.xAxisGrid_exFillRect.Width = iRight - xAxisCurrentLayer.xAxisGrid_exFillRect.X;
                            }
                            xAxisCurrentLayer.xAxisGrid_exFillRect.Y = marginsRect.Y;
                            xAxisCurrentLayer.xAxisGrid_exFillRect.Height = marginsRect.Height;

                            if (!m_viewXY.m_bGraphBordersOverSeries)
                            {
                                xAxisCurrentLayer.xAxisGrid_exFillRect.X -= 1;
                                xAxisCurrentLayer.xAxisGrid_exFillRect.Y -= 1;
                                xAxisCurrentLayer.xAxisGrid_exFillRect.Height += 2;
                                xAxisCurrentLayer.xAxisGrid_exFillRect.Width += 1;
                            }


                            #region RenderXAxes
                            //1. DYNAMIC PART
                            if (xAxisCurrentLayer.xAxisGridRect.Width > 0)
                            {
                                // The dynamic part is drawn only when its rectangle has positive
                                // width, and it uses the axis's own minimum and maximum with dTemp
                                // as the start value. The layer index 0 passed to the draw calls
                                // marks this part; the wipe part passes 1.
                                m_rd.SetActiveArea(xAxisCurrentLayer.xAxisGridRect);

                                RenderMainXAxis(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, iLayerIndex);

                                m_rd.SetActiveArea(xAxisCurrentLayer.xAxisGridRect);

                                DrawPanel(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, iScrollOption, xAxisCurrentLayer.xAxisGridRect, true);

                                DrawYAxes(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, dTemp, iScrollOption);

                                DrawBackgroundMarkers(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, dTemp, iScrollOption);

                                m_rd.SetActiveArea(new Rectangle(xAxisCurrentLayer.xAxisGridRect.X, 0, xAxisCurrentLayer.xAxisGridRect.Width, m_iHeightDIP));

                                DrawTickBands(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, true);

                                m_rd.SetActiveArea(xAxisCurrentLayer.xAxisGridRect);

                                DrawMinorGrid(xAxisCurrentLayer, RenderingEventHandlerTarget.Back, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.xAxisGridRect);

                                DrawMajorGrid(xAxisCurrentLayer, RenderingEventHandlerTarget.Back, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.xAxisGridRect);

                                // Back tick separators of the dynamic part are clipped to the
                                // whole default plot rectangle rather than to the dynamic
                                // rectangle.
                                m_rd.SetActiveArea(m_viewXY.m_marginsRectDefault);

                                DrawTickSeparators(xAxisCurrentLayer, RenderingEventHandlerTarget.Back, xAxisCurrentLayer.xAxisGridRect);

                                DrawMiddlePanel(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.xAxisGridRect, true);

                                DrawXAxisOverlay(xAxisCurrentLayer, xAxisCurrentLayer.xAxisGridRect);

                                m_rd.SetActiveArea(xAxisCurrentLayer.xAxisGridRect);

                                if (bDefaultRenderingToUsed)
                                {
                                    RenderSeriesOfXAxis(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, dTemp, iScrollOption);
                                    RenderIntensitySeriesOfXAxis(xAxisCurrentLayer);
                                }

                                m_rd.SetActiveArea(xAxisCurrentLayer.xAxisGridRect);

                                DrawItemsOverSeries(xAxisCurrentLayer);

                                PopulateAxisCacheXGridAndXLabels(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, dTemp, iScrollOption);

                                PopulateYAxisLabelsAndTicks(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, dTemp, iScrollOption, true);

                                PopulateYGrid(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, dTemp, iScrollOption);

                                PopulateYAxisLabelsAndTicks(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, dTemp, iScrollOption, false);

                                DrawMiddlePanel(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.xAxisGridRect, false);

                                // Front tick separators are drawn here only when there is no wipe
                                // part. Otherwise the wipe part draws them later across the whole
                                // plot area.
                                if (xAxisCurrentLayer.xAxisGrid_exFillRect.Width <= 0)
                                {
                                    m_rd.SetActiveArea(m_viewXY.m_marginsRect);
                                    DrawTickSeparators(xAxisCurrentLayer, RenderingEventHandlerTarget.Front, xAxisCurrentLayer.xAxisGridRect);
                                }

                                m_rd.SetActiveArea(xAxisCurrentLayer.xAxisGridRect);

                                DrawMajorGrid(xAxisCurrentLayer, RenderingEventHandlerTarget.Front, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.xAxisGridRect);

                                DrawMinorGrid(xAxisCurrentLayer, RenderingEventHandlerTarget.Front, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.xAxisGridRect);

                                foreach (ChartOverlayItem overlayItem in m_viewXY.m_overlayItems)
                                {
                                    DrawOverlayItem(xAxisCurrentLayer.xAxisGridRect, overlayItem);
                                }

                                m_rd.SetActiveArea(new Rectangle(xAxisCurrentLayer.xAxisGridRect.X, 0, xAxisCurrentLayer.xAxisGridRect.Width, m_iHeightDIP));

                                DrawXAxisLabelsAndTicks(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0);

                                m_rd.SetActiveArea(new Rectangle(xAxisCurrentLayer.xAxisGridRect.X, 0, xAxisCurrentLayer.xAxisGridRect.Width, m_iHeightDIP));

                                DrawTickBands(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, false);

                                m_rd.SetActiveArea(Rectangle.Empty);
                                DrawPanel(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, iScrollOption, xAxisCurrentLayer.xAxisGridRect, false);

                                // After drawing, the grid rectangle is rewritten to full chart
                                // height. Its width is also changed, depending on whether the axis
                                // is reversed. The rectangle keeps these values after the frame.
                                xAxisCurrentLayer.xAxisGridRect.Y = 0;
                                xAxisCurrentLayer.xAxisGridRect.Height = m_iHeightDIP;
                                if (xAxisCurrentLayer.m_bReversed)
                                {
                                    xAxisCurrentLayer.xAxisGridRect.Width = m_iWidthDIP - xAxisCurrentLayer.xAxisGridRect.Right;
                                }
                                else
                                {
                                    xAxisCurrentLayer.xAxisGridRect.Width = m_iWidthDIP - xAxisCurrentLayer.xAxisGridRect.X;
                                }

                                m_rd.SetActiveArea(Rectangle.Empty);
                            }


                            //2. WIPE PART
                            if (xAxisCurrentLayer.xAxisGrid_exFillRect.Width > 0)
                            {
                                // The wipe part repeats the layer's drawing sequence in its own
                                // rectangle. Its range is shifted up by one full view width, the
                                // viewing gap, and it passes 1 as the part index. Example: a range
                                // of 0 to 10 is drawn as 10 to 20.
                                m_rd.SetActiveArea(xAxisCurrentLayer.xAxisGrid_exFillRect);

                                RenderMainXAxis(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum + dViewingGap, xAxisCurrentLayer.m_dMaximum + dViewingGap, iLayerIndex);

                                DrawPanel(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum + dViewingGap, xAxisCurrentLayer.m_dMaximum + dViewingGap, 1, iScrollOption, xAxisCurrentLayer.xAxisGrid_exFillRect, true);

                                DrawYAxes(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum + dViewingGap, xAxisCurrentLayer.m_dMaximum + dViewingGap, 1, xAxisCurrentLayer.m_dMinimum + dViewingGap, iScrollOption);

                                DrawBackgroundMarkers(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum + dViewingGap, xAxisCurrentLayer.m_dMaximum + dViewingGap, 1, xAxisCurrentLayer.m_dMinimum + dViewingGap, iScrollOption);

                                m_rd.SetActiveArea(xAxisCurrentLayer.xAxisGrid_exFillRect);

                                DrawTickBands(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum + dViewingGap, xAxisCurrentLayer.m_dMaximum + dViewingGap, true);

                                m_rd.SetActiveArea(xAxisCurrentLayer.xAxisGrid_exFillRect);

                                DrawMinorGrid(xAxisCurrentLayer, RenderingEventHandlerTarget.Back, xAxisCurrentLayer.m_dMinimum + dViewingGap, xAxisCurrentLayer.m_dMaximum + dViewingGap, 1, xAxisCurrentLayer.xAxisGrid_exFillRect);

                                DrawMajorGrid(xAxisCurrentLayer, RenderingEventHandlerTarget.Back, xAxisCurrentLayer.m_dMinimum + dViewingGap, xAxisCurrentLayer.m_dMaximum + dViewingGap, 1, xAxisCurrentLayer.xAxisGrid_exFillRect);

                                DrawTickSeparators(xAxisCurrentLayer, RenderingEventHandlerTarget.Back, xAxisCurrentLayer.xAxisGrid_exFillRect);

                                DrawMiddlePanel(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum + dViewingGap, xAxisCurrentLayer.m_dMaximum + dViewingGap, 1, xAxisCurrentLayer.xAxisGrid_exFillRect, true);

                                m_rd.SetActiveArea(xAxisCurrentLayer.xAxisGrid_exFillRect);

                                if (bDefaultRenderingToUsed)
                                {
                                    RenderSeriesOfXAxis(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum + dViewingGap, xAxisCurrentLayer.m_dMaximum + dViewingGap, 1, xAxisCurrentLayer.m_dMinimum + dViewingGap, iScrollOption);
                                    RenderIntensitySeriesOfXAxis(xAxisCurrentLayer);
                                }

                                PopulateAxisCacheXGridAndXLabels(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum + dViewingGap, xAxisCurrentLayer.m_dMaximum + dViewingGap, 1, xAxisCurrentLayer.m_dMinimum + dViewingGap, iScrollOption);

                                PopulateYAxisLabelsAndTicks(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum + dViewingGap, xAxisCurrentLayer.m_dMaximum + dViewingGap, 1, xAxisCurrentLayer.m_dMinimum + dViewingGap, iScrollOption, true);

                                PopulateYGrid(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum + dViewingGap, xAxisCurrentLayer.m_dMaximum + dViewingGap, 1, xAxisCurrentLayer.m_dMinimum + dViewingGap, iScrollOption);

                                PopulateYAxisLabelsAndTicks(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum + dViewingGap, xAxisCurrentLayer.m_dMaximum + dViewingGap, 1, xAxisCurrentLayer.m_dMinimum + dViewingGap, iScrollOption, false);

                                DrawMiddlePanel(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum + dViewingGap, xAxisCurrentLayer.m_dMaximum + dViewingGap, 1, xAxisCurrentLayer.xAxisGrid_exFillRect, false);

                                // Front tick separators for the sweeping layer are drawn here,
                                // using the whole inset plot area.
                                DrawTickSeparators(xAxisCurrentLayer, RenderingEventHandlerTarget.Front, m_viewXY.m_marginsRect);

                                // Front grids, overlay items, X labels and tick bands of the wipe
                                // part clip to a full-height column over the wipe rectangle's
                                // span.
                                Rectangle tempRect = new Rectangle(xAxisCurrentLayer.xAxisGrid_exFillRect.X, 0, xAxisCurrentLayer.xAxisGrid_exFillRect.Width, m_iHeightDIP);

                                m_rd.SetActiveArea(tempRect);

                                DrawMajorGrid(xAxisCurrentLayer, RenderingEventHandlerTarget.Front, xAxisCurrentLayer.m_dMinimum + dViewingGap, xAxisCurrentLayer.m_dMaximum + dViewingGap, 1, tempRect);

                                DrawMinorGrid(xAxisCurrentLayer, RenderingEventHandlerTarget.Front, xAxisCurrentLayer.m_dMinimum + dViewingGap, xAxisCurrentLayer.m_dMaximum + dViewingGap, 1, tempRect);

                                foreach (ChartOverlayItem overlayItem in m_viewXY.m_overlayItems)
                                {
                                    DrawOverlayItem(tempRect, overlayItem);
                                }

                                m_rd.SetActiveArea(Rectangle.Empty);

                                m_rd.SetActiveArea(tempRect);

                                DrawXAxisLabelsAndTicks(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum + dViewingGap, xAxisCurrentLayer.m_dMaximum + dViewingGap, 1);

                                m_rd.SetActiveArea(tempRect);

                                DrawTickBands(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum + dViewingGap, xAxisCurrentLayer.m_dMaximum + dViewingGap, false);

                                m_rd.SetActiveArea(Rectangle.Empty);
                                DrawPanel(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum + dViewingGap, xAxisCurrentLayer.m_dMaximum + dViewingGap, 1, iScrollOption, xAxisCurrentLayer.xAxisGrid_exFillRect, false);

                                // Only the height of the wipe rectangle is set to the chart
                                // height; its Y stays at the plot top.
                                xAxisCurrentLayer.xAxisGrid_exFillRect.Height = m_iHeightDIP;

                                m_rd.SetActiveArea(Rectangle.Empty);
                            }
                            #endregion RenderXAxes
                            #endregion Sweeping iScrollOption 2
                        }
                    }
                    else
                    {
                        // A layer that does not sweep draws its full range in one rectangle. The
                        // sequence is the same as sweeping option 1, with scroll option 1 passed
                        // directly.
                        xAxisCurrentLayer.xAxisGridRect = m_viewXY.m_marginsRect;
                        if (!m_viewXY.m_bGraphBordersOverSeries)
                        {
                            xAxisCurrentLayer.xAxisGridRect.X -= 1;
                            xAxisCurrentLayer.xAxisGridRect.Y -= 1;
                            xAxisCurrentLayer.xAxisGridRect.Width += 2;
                            xAxisCurrentLayer.xAxisGridRect.Height += 2;
                        }

                        m_rd.SetActiveArea(xAxisCurrentLayer.xAxisGridRect);

                        RenderMainXAxis(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, iLayerIndex);

                        m_rd.SetActiveArea(xAxisCurrentLayer.xAxisGridRect);
                        #region NormalLayer
                        {
                            DrawPanel(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, 1, xAxisCurrentLayer.xAxisGridRect, true);

                            DrawYAxes(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.m_dMinimum, 1);

                            DrawBackgroundMarkers(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.m_dMinimum, 1);

                            m_rd.SetActiveArea(new Rectangle(xAxisCurrentLayer.xAxisGridRect.X, 0, xAxisCurrentLayer.xAxisGridRect.Width, m_iHeightDIP));

                            DrawTickBands(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, true);

                            m_rd.SetActiveArea(xAxisCurrentLayer.xAxisGridRect);

                            DrawMinorGrid(xAxisCurrentLayer, RenderingEventHandlerTarget.Back, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.xAxisGridRect);

                            DrawMajorGrid(xAxisCurrentLayer, RenderingEventHandlerTarget.Back, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.xAxisGridRect);

                            DrawTickSeparators(xAxisCurrentLayer, RenderingEventHandlerTarget.Back, xAxisCurrentLayer.xAxisGridRect);

                            DrawMiddlePanel(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.xAxisGridRect, true);

                            DrawXAxisOverlay(xAxisCurrentLayer, xAxisCurrentLayer.xAxisGridRect);

                            m_rd.SetActiveArea(xAxisCurrentLayer.xAxisGridRect);

                            if (bDefaultRenderingToUsed)
                            {
                                RenderSeriesOfXAxis(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.m_dMinimum, 1);
                                RenderIntensitySeriesOfXAxis(xAxisCurrentLayer);
                            }

                            m_rd.SetActiveArea(xAxisCurrentLayer.xAxisGridRect);

                            DrawItemsOverSeries(xAxisCurrentLayer);

                            PopulateAxisCacheXGridAndXLabels(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.m_dMinimum, 1);

                            PopulateYAxisLabelsAndTicks(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.m_dMinimum, 1, true);

                            PopulateYGrid(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.m_dMinimum, 1);

                            PopulateYAxisLabelsAndTicks(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.m_dMinimum, 1, false);

                            DrawMiddlePanel(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.xAxisGridRect, false);

                            DrawTickSeparators(xAxisCurrentLayer, RenderingEventHandlerTarget.Front, xAxisCurrentLayer.xAxisGridRect);

                            m_rd.SetActiveArea(xAxisCurrentLayer.xAxisGridRect);

                            DrawMajorGrid(xAxisCurrentLayer, RenderingEventHandlerTarget.Front, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.xAxisGridRect);

                            DrawMinorGrid(xAxisCurrentLayer, RenderingEventHandlerTarget.Front, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, xAxisCurrentLayer.xAxisGridRect);

                            foreach (ChartOverlayItem overlayItem in m_viewXY.m_overlayItems)
                            {
                                DrawOverlayItem(xAxisCurrentLayer.xAxisGridRect, overlayItem);
                            }

                            m_rd.SetActiveArea(new Rectangle(xAxisCurrentLayer.xAxisGridRect.X, 0, xAxisCurrentLayer.xAxisGridRect.Width, m_iHeightDIP));

                            DrawXAxisLabelsAndTicks(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0);

                            m_rd.SetActiveArea(new Rectangle(xAxisCurrentLayer.xAxisGridRect.X, 0, xAxisCurrentLayer.xAxisGridRect.Width, m_iHeightDIP));

                            DrawTickBands(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, false);

                            m_rd.SetActiveArea(Rectangle.Empty);
                            DrawPanel(xAxisCurrentLayer, xAxisCurrentLayer.m_dMinimum, xAxisCurrentLayer.m_dMaximum, 0, 1, xAxisCurrentLayer.xAxisGridRect, false);
                        }
                        #endregion NormalLayer
                    }
                    #endregion Layered rendering partial

                    // After each layer, the static triggering grid lines that are not marked as
                    // behind are drawn on top of it, minor before major. Unlike the background
                    // pass, this step does not check the axis scroll mode.
                    if (xAxisCurrentLayer.m_triggering != null && xAxisCurrentLayer.m_triggering.m_staticXGridMajorOptions != null)
                    {
                        if (xAxisCurrentLayer.m_triggering.m_staticXGridMajorOptions.m_bVisible)
                        {
                            if (
                                xAxisCurrentLayer.m_triggering.m_staticXGridMinorOptions.m_bVisible &&
                                xAxisCurrentLayer.m_triggering.m_staticXGridMinorOptions.m_bBehind == false)
                            {
                                RenderStaticTriggeringMinorLine(xAxisCurrentLayer);
                            }

                            if (xAxisCurrentLayer.m_triggering.m_staticXGridMajorOptions.m_bBehind == false)
                            {
                                RenderStaticTriggeringMajorLine(xAxisCurrentLayer);
                            }
                        }
                    }
                }

                // RenderAfterAllLayers and the second shape pass run once, after every X axis
                // layer has been drawn.
                RenderAfterAllLayers();

                DrawShapes(true, false);
                #endregion RENDERING of Series using advanced layered axes

                #region Draw chart fritems
                // Saved Y axis alignments are restored once, and only when title alignments were
                // saved. The title, unit, major-tick and minor-tick lists each advance only for
                // axes that have that object, so those lists are packed. The Y axis alignment list
                // is read directly by axis index.
                if (m_bRestoreAxisAlignments && m_savedTitleAlignments.Count > 0)
                {
                    m_bRestoreAxisAlignments = false;

                    int iTitlesIndex = 0;
                    int iUnitLabelsIndex = 0;
                    int iMajorLabelsIndex = 0;
                    int iMinorLabelsIndex = 0;

                    for (int iAxisIndex = 0; iAxisIndex < m_iYAxesCount; iAxisIndex++)
                    {
                        AxisY axis = m_axesY[iAxisIndex];
                        if (axis.m_title != null)
                        {
                            axis.m_title.m_enumHorizAlign = m_savedTitleAlignments[iTitlesIndex];
                            iTitlesIndex++;
                        }
                        if (axis.m_units != null)
                        {
                            axis.m_units.m_enumHorizAlign = m_savedUnitLabelAlignments[iUnitLabelsIndex];
                            iUnitLabelsIndex++;
                        }

                        axis.m_enumAlignment = m_savedYAxisAlignments[iAxisIndex];

                        if (axis.m_majorTickStyle != null)
                        {
                            axis.m_majorTickStyle.m_enumAlignment = m_savedMajorTickAlignments[iMajorLabelsIndex];
                            iMajorLabelsIndex++;
                        }

                        if (axis.m_minorTickStyle != null)
                        {
                            axis.m_minorTickStyle.m_enumAlignment = m_savedMinorTickAlignments[iMinorLabelsIndex];
                            iMinorLabelsIndex++;
                        }
                    }
                }

                // The static bands label fit flag is cleared on every X axis each frame.
                foreach (AxisX axisX in m_viewXY.m_listXAxes)
                {
                    axisX.m_bStaticBandsCacheLabelFits = false;
                }

                // The current active area is read and set again unchanged before the free items
                // cache is populated.
                RectangleF boundsRect = m_rd.GetActiveArea();

                m_rd.SetActiveArea(boundsRect);

                PopulateChartFreeItemsCache();

                UpdateZoomPanEllipse(bScrollingXAxisFound);

                // Zoom rectangles and pan ellipses are drawn only while a zoom-pan drag is in
                // progress. Each rectangle is drawn only when it is non-empty and its fill style
                // is not None. Both ellipses are passed to the renderer whenever the drag state
                // matches.
                if (m_viewXY.m_zoomPanning == Views.ViewXY.ViewXY.DragOrigin.ZoomPan)
                {
                    if (m_viewXY.MouseRect != RectangleF.Empty && m_viewXY.m_zoomPanOptions.m_zoomRectFill.m_enumStyle != RectFillStyle.None)
                    {
                        DrawZoomRect(m_viewXY.MouseRect, m_viewXY.m_zoomPanOptions.m_zoomRectFill, true, m_viewXY.m_marginsRectDefault);
                    }
                    if (m_viewXY.MouseRectAnti != RectangleF.Empty && m_viewXY.m_zoomPanOptions.m_zoomOutRectFill.m_enumStyle != RectFillStyle.None)
                    {
                        DrawZoomRect(m_viewXY.MouseRectAnti, m_viewXY.m_zoomPanOptions.m_zoomOutRectFill, true, m_viewXY.m_marginsRectDefault);
                    }
                    m_rd.DrawZoomPanEllipse(m_viewXY.ZoomPanEllipse);
                    m_rd.DrawZoomPanEllipse(m_viewXY.ZoomPanEllipseAnti);
                }

                // The un-inset default plot rectangle captured before the one-pixel inset is
                // written back to the view.
                m_viewXY.m_marginsRectDefault = marginsRectDefault;

                // The pending refresh flag and the map's invalidated flag are cleared only when
                // the renderer, its font manager, both axis lists and the map with its surface,
                // texture and palette all exist. A chart without a map does not clear either flag
                // here.
                if (
                    m_rd != null && m_rd.m_fontManager != null &&
                    m_viewXY != null && m_viewXY.m_listYAxes != null && m_viewXY.m_listXAxes != null && m_viewXY.m_map != null &&
                    m_viewXY.m_map.m_surface != null && m_viewXY.m_map.m_texture != null && m_viewXY.m_map.m_palette != null)
                {
                    m_bRefreshPending = false;
                    m_viewXY.m_map.m_bInvalidated = false;
                }

                // The frame is finished before rendering ends. The view's resizing flag is cleared
                // only after both have run.
                FinishFrame();
                EndRendering();
                if (m_viewXY != null)
                {
                    m_viewXY.m_bResizing = false;
                }
                #endregion Draw chart fritems
            }
            #endregion Upload
        }
        #endregion ProcessPreviousRenderCache()
        #endregion OTHER METHODS
    }
    #endregion LightningChartUltimate CLASS DECLARATION
}
