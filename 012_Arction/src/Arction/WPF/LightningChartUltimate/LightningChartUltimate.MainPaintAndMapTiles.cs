/*
 * Paints one complete frame of the XY view and provides the map-tile, map-attribution and
 * annotation helpers that the frame uses. MainPaint creates the renderer in m_graphicsInternal,
 * and every helper here draws through it. It lays out the margins and axes, draws the map tiles
 * and the vector map, and then makes one drawing pass for each X axis. A sweeping X axis is split
 * into two value areas, each drawn with its own value range. After that come the Y axes, the
 * foreground layers and the finishing steps. Nearly every draw call is preceded by a
 * SetClipRectangle call, so the clip that is current when a helper runs is part of the order the
 * code depends on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Controls;
using Annot = Arction.WPF.LightningChartUltimate.Annotations;
using Axes = Arction.WPF.LightningChartUltimate.Axes;
using A = Arction.WPF.LightningChartUltimate;
using Arction.WPF.LightningChartUltimate.Axes;

namespace Arction.WPF.LightningChartUltimate
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate : ContentControl, IChartNode
    {
        /// <summary>
        /// Draws one frame into the given context. It owns the renderer for the duration of the
        /// call: the renderer is created after the early exits and set back to null near the end.
        /// The same applies to the render target swap. Helpers that reach m_graphicsInternal
        /// therefore only work while this method runs.
        /// </summary>
        private void MainPaint(RenderContext context)
        {
            // Without an XY view there is nothing to lay out. Returning here happens before the
            // renderer is created or the render target is swapped, so no chart state has been
            // touched.
            if (m_viewXY == null)
            {
                return;
            }
            // Ownership links are restored lazily here, so that the layout code below can walk
            // from the view back to this chart.
            if (m_viewXY.m_owner == null || m_viewXY.m_parentChart == null)
                m_viewXY.SetSubNodeOwners(this);

            // Layout and the per-axis loop both need at least one X axis and one Y axis; an empty
            // or null list ends the paint before any drawing state changes.
            if (m_viewXY.m_listXAxes == null || m_viewXY.m_listXAxes.Count < 1 || m_viewXY.m_listYAxes == null || m_viewXY.m_listYAxes.Count < 1)
            {
                return;
            }

            // Clears calculation data left over from the previous frame. The same call closes this
            // method, so the data never survives between frames.
            ResetCalculationData();
            //Create the renderer.
            m_graphicsInternal = new Renderer(context, this);

            // The previous target is kept in a local and put back at the very end, so
            // m_renderTarget reflects this context's target only while this frame is painted.
            Target currentTarget = m_renderTarget;
            m_renderTarget = context.Target;

            //Remove Automatic Label Locator data from previous paint round
            if (m_viewXY.m_autoLabelLocator != null)
            {
                // Makes the automatic label locator recompute its positions in this frame instead
                // of reusing the previous frame's results.
                m_viewXY.m_autoLabelLocator.m_bRecalculate = true;
            }

            // The renderer is put into non-edit mode before any layout or drawing happens.
            m_graphicsInternal.m_bEdit = false;

            // GDIRectFEmpty is the clip used below whenever drawing should not be limited to a
            // value area. It stays Empty for the WPF target, and for other targets it becomes the
            // client rectangle.
            GDIRectFEmpty = System.Drawing.RectangleF.Empty;

            // Title height caches are reset before layout so that ChartLayoutAndHelperFunctions
            // does not start from values measured in the previous frame.
            ResetInitEffectCalculations();
            ChartLayoutAndHelperFunctions(false);

            //Record the current margins so that we can track changes
            m_rd.MarginLeft = m_viewXY.m_iMarginLeft;
            m_rd.MarginTop = m_viewXY.m_iMarginTop;
            m_rd.MarginRight = m_viewXY.m_iMarginRight;
            m_rd.MarginBottom = m_viewXY.m_iMarginBottom;

            // For the WPF target, the origin of whichever graphics objects exist is shifted by
            // m_renderOffset; a null graphics object is skipped.
            if (m_renderTarget == Target.WPF)
            {
                if (m_graphicsInternal.m_graphicsGDI != null)
                {
                    m_graphicsInternal.m_graphicsGDI.TranslateTransform((float)m_renderOffset.X, (float)m_renderOffset.Y);
                }

                if (m_graphicsInternal.m_graphicsD2D != null)
                {
                    m_graphicsInternal.m_graphicsD2D.TranslateTransform((float)m_renderOffset.X, (float)m_renderOffset.Y);
                }
            }
            else
            {
                // For non-WPF targets, the unclipped state becomes the client rectangle. The
                // overall scale transform is passed to the renderer, and the transforms on the GDI
                // and Direct2D graphics objects are then reset.
                GDIRectFEmpty = ClientRectangle;
                m_graphicsInternal.ApplyTransform(m_overallScaleTransform);
                if (m_graphicsInternal.m_graphicsGDI != null)
                {
                    m_graphicsInternal.m_graphicsGDI.ResetTransform();
                }
                if (m_graphicsInternal.m_graphicsD2D != null)
                {
                    m_graphicsInternal.m_graphicsD2D.ResetTransform();
                }
            }

            // This is the frame's initial clip: Empty for WPF and the client rectangle otherwise.
            m_graphicsInternal.SetClipRectangle(GDIRectFEmpty);

            m_viewXY.m_rectGraphArea = m_viewXY.GetMarginsRect(); //Calculate the current graph area and its margins
            m_viewXY.m_graphSegmentInfo = m_viewXY.GetGraphSegmentInfo(); //Calculate graph segment boundary points between graph segments
            m_viewXY.m_iPreviousTimerRoundYAxisCount = m_viewXY.m_listYAxes.Count;
            m_viewXY.m_iPreviousTimerRoundXAxisCount = m_viewXY.m_listXAxes.Count;
            // This is only a provisional copy of the graph area; it is replaced once axis layout
            // has possibly changed m_rectGraphArea.
            m_viewXY.m_rectDrawArea = new System.Drawing.Rectangle(m_viewXY.m_rectGraphArea.X, m_viewXY.m_rectGraphArea.Y, m_viewXY.m_rectGraphArea.Width, m_viewXY.m_rectGraphArea.Height); //Create a new graph area rectangle

            // Y axes are laid out before X axes. The graph area is then snapshotted before
            // UpdateAxisPlacements runs, so that the WPF path can restore it near the end of the
            // method.
            LayoutYAxes();
            LayoutXAxes();
            System.Drawing.Rectangle rectGraphArea = m_viewXY.m_rectGraphArea;
            UpdateAxisPlacements();

            // Both rectangles are moved in one pixel from the left and top. The draw area also
            // loses one pixel on the right and bottom, and the graph area loses none there.
            // Example: a graph area of (50,20,400,300) gives a draw area of (51,21,398,298) and a
            // graph area of (51,21,399,299).
            m_viewXY.m_rectDrawArea = new System.Drawing.Rectangle(m_viewXY.m_rectGraphArea.X + 1, m_viewXY.m_rectGraphArea.Y + 1, m_viewXY.m_rectGraphArea.Width - 2, m_viewXY.m_rectGraphArea.Height - 2);
            m_viewXY.m_rectGraphArea = new System.Drawing.Rectangle(m_viewXY.m_rectGraphArea.X + 1, m_viewXY.m_rectGraphArea.Y + 1, m_viewXY.m_rectGraphArea.Width - 1, m_viewXY.m_rectGraphArea.Height - 1);

            m_bAfterMainRenderingLoop = true;
            // Graphics resources are prepared only after the final graph and draw areas are known.
            PrepareGraphicsResources();

            // All map content is clipped to the draw area.
            m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)m_viewXY.m_rectDrawArea);
            // The transform is saved because the tile and attribution helpers may reset it, and it
            // is put back before the axes are drawn. Which graphics object is read depends on
            // m_renderDevice.Target, not on m_renderTarget.
            System.Drawing.Drawing2D.Matrix mapTransformationMatrix = null;
            if (m_renderDevice.Target == Target.Direct2D)
            {
                mapTransformationMatrix = m_graphicsInternal.m_graphicsD2D.Transform;
            }
            else
            {
                mapTransformationMatrix = m_graphicsInternal.m_graphicsGDI.Transform;
            }

            // Draw map tiles below the vector map
            DrawMapTiles(false);

            // draw map data
            bool bRenderSeriesAfterMap = true;
            // A negative layer index means no intensity series is placed between map layers: the
            // whole vector map is drawn now, and series are drawn later in each axis pass.
            // Otherwise the map is drawn only up to that layer, and bRenderSeriesAfterMap becomes
            // false. The next loop then draws intensity series for each axis at once, and the
            // per-axis SeriesDraw calls further down are skipped.
            if (m_viewXY.m_map.m_iRenderIntensitySeriesBeforeLayerIndex < 0)
            {
                DrawMap();
            }
            else
            {
                bRenderSeriesAfterMap = false;
                DrawMapBeforeIntensitySeries();
            }

            // Draw map tiles above the vector map
            DrawMapTiles(true);
            // The attribution text is drawn after both tile passes, so it sits above all tiles.
            DrawMapLicensingText();

            // The flag is set again after the map has been drawn.
            m_bAfterMainRenderingLoop = true;

            // Restores the transform saved before map drawing, so that axes and series use the
            // chart transform again.
            if (m_renderDevice.Target == Target.Direct2D)
            {
                m_graphicsInternal.m_graphicsD2D.Transform = mapTransformationMatrix;
            }
            else
            {
                m_graphicsInternal.m_graphicsGDI.Transform = mapTransformationMatrix;
            }

            m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)m_viewXY.m_rectDrawArea);

            // Behind-flagged triggering grids are drawn here, before the layered objects and the
            // per-axis passes, so they stay under everything else. The minor grid is only drawn
            // when the major grid is also visible, because the outer test requires the major grid
            // to be visible.
            foreach (AxisX axis in m_viewXY.m_listXAxes)
            {
                if (axis.m_enumScrollMode == XAxisScrollMode.Triggering && axis.m_triggering.m_staticXGridMajorOptions.m_bVisible == true)
                {
                    if (axis.m_triggering.m_staticXGridMinorOptions.m_bVisible == true && axis.m_triggering.m_staticXGridMinorOptions.m_bBehind == true)
                        TriggeringAxisM_TriggeringXGridMinorDraw();
                    if (axis.m_triggering.m_staticXGridMajorOptions.m_bBehind == true)
                    {
                        TriggeringAxisM_TriggeringXGridMajorDraw();
                    }
                }
                // This is the only place intensity series are drawn when the map is split around
                // them. It comes right after the map layers and before any axis content.
                if (bRenderSeriesAfterMap == false)
                {
                    IntensitySeriesDraw(axis);
                }
            }

            // The first layered-objects pass runs before any annotation or axis drawing.
            DrawLayeredObjects(false, true);

            // The ordered list is rebuilt from scratch on every paint.
            m_listAnnotationsXYOrdered.Clear();

            // Sort the annotations into background and foreground
            int annotationCount = m_viewXY.m_listAnnotations.Count;
            // Only visible annotations are sorted. Inside-margin annotations are added to each
            // layer list before outside-margin ones, so within each layer they are drawn first.
            // Example: visible A (inside, behind), B (outside, behind) and C (inside, front) give
            // background [A,B], foreground [C] and ordered [A,B,C].
            List<Annot.AnnotationXY> listInsideMargins = new List<Annot.AnnotationXY>(annotationCount);
            List<Annot.AnnotationXY> listOutsideMargins = new List<Annot.AnnotationXY>(annotationCount);
            foreach (Annot.AnnotationXY annotation in m_viewXY.m_listAnnotations)
            {
                if (annotation.m_bVisible == true)
                {
                    if (annotation.m_bLimitInsideGraphMargins == true)
                    {
                        listInsideMargins.Add(annotation);
                    }
                    else
                    {
                        listOutsideMargins.Add(annotation);
                    }
                }
            }
            m_listAnnotationsXYBackground.Clear();
            m_listAnnotationsXYForeground.Clear();
            foreach (Annot.AnnotationXY annotation in listInsideMargins)
            {
                if (annotation.m_bBehind == true)
                {
                    m_listAnnotationsXYBackground.Add(annotation);
                }
                else
                {
                    m_listAnnotationsXYForeground.Add(annotation);
                }
            }
            foreach (Annot.AnnotationXY annotation in listOutsideMargins)
            {
                if (annotation.m_bBehind == true)
                {
                    m_listAnnotationsXYBackground.Add(annotation);
                }
                else
                {
                    m_listAnnotationsXYForeground.Add(annotation);
                }
            }
            // The ordered list is background followed by foreground. The per-axis drawing below
            // reads the background and foreground lists directly through AnnotationsXYDraw.
            m_listAnnotationsXYOrdered.AddRange(m_listAnnotationsXYBackground);
            m_listAnnotationsXYOrdered.AddRange(m_listAnnotationsXYForeground);

            foreach (Axes.AxisX axis in m_viewXY.m_listXAxes)
            {
                // Repairs axis ownership before the axis draws anything that needs its parent
                // chart.
                if (axis.m_owner == null || axis.m_parentChart == null)
                {
                    axis.SetSubNodeOwners(m_viewXY);
                }

                // Only the sweeping scroll mode splits the plot into two value areas; every other
                // mode takes the single-area branch at the bottom of the loop.
                bool bScrollArea = false;
                // check this X axis for scrolling/sweeping feature
                bScrollArea = axis.m_enumScrollMode == XAxisScrollMode.Sweeping;

                if (bScrollArea == true)
                {
                    int area = 1;

                    // this calculates the maximum axis length after adding the sweeping gap to it.
                    double delta = axis.m_dMaximum - axis.m_dMinimum;
                    // The gap is a percentage of the axis range. Example: a range of 0 to 100 with
                    // a 10 percent gap gives delta 100 and deltaGap 10, so any scroll position
                    // above 90 selects the two-area layout.
                    double deltaGap = axis.m_dSweepingGapPercents * delta / 100;

                    if (axis.m_dScrollPos > (axis.m_dMaximum - deltaGap))
                    {
                        area = 2;
                    }

                    // With one area, the sweeping axis is drawn exactly like a normal axis over
                    // the whole draw area. The area is enlarged by one pixel on each side unless
                    // the graph borders are drawn over the series.
                    if (area == 1)
                    {
                        axis.m_rectValueDrawArea = m_viewXY.m_rectDrawArea;
                        if (!m_viewXY.m_bGraphBordersOverSeries)
                        {
                            axis.m_rectValueDrawArea.X -= 1;
                            axis.m_rectValueDrawArea.Y -= 1;
                            axis.m_rectValueDrawArea.Width += 2;
                            axis.m_rectValueDrawArea.Height += 2;
                        }

                        m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)axis.m_rectValueDrawArea);
                        // Draw grid lines
                        GridDraw(axis, axis.m_dMinimum, axis.m_dMaximum);

                        // Draw background annotations
                        m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)axis.m_rectValueDrawArea);
                        AnnotationsXYDraw(axis, axis.m_dMinimum, axis.m_dMaximum, 0, 1, axis.m_rectValueDrawArea, true);

                        // The tick clip covers the full control height but only the area's X span,
                        // so ticks and their labels outside the graph area vertically stay visible
                        // without spilling sideways. In this branch the flag passed to
                        // AxisTicksDraw is false here and true further down, which is the reverse
                        // of the other branches.
                        m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)new System.Drawing.Rectangle(axis.m_rectValueDrawArea.X, 0, axis.m_rectValueDrawArea.Width, m_iHeightPixels));
                        AxisTicksDraw(axis, axis.m_dMinimum, axis.m_dMaximum, false);

                        m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)axis.m_rectValueDrawArea);
                        AxisTitleUnitsDraw(axis, AxisSet.Primary, axis.m_dMinimum, axis.m_dMaximum, axis.m_rectValueDrawArea);
                        AxisIntervalObjectsDraw(axis, AxisSet.Primary, axis.m_dMinimum, axis.m_dMaximum, axis.m_rectValueDrawArea);

                        // Draw axis
                        DrawAxis(axis, AxisSet.Primary, axis.m_rectValueDrawArea);
                        BandsDraw(axis);

                        m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)axis.m_rectValueDrawArea);
                        if (bRenderSeriesAfterMap == true)
                        {
                            // The axis minimum is passed as the start value, and the area count is
                            // 1.
                            SeriesDraw(axis, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_dMinimum, area);
                            IntensitySeriesDraw(axis);
                        }

                        ConstantLinesDraw(axis, axis.m_dMinimum, axis.m_dMaximum);
                        MarkerLabelsDraw(axis, axis.m_dMinimum, axis.m_dMaximum);
                        ConstantLineMarkLabelsDraw(axis, axis.m_dMinimum, axis.m_dMaximum);

                        //draw the dragged points lines
                        DraggedPointsDraw(axis, axis.m_dMinimum, axis.m_dMaximum, 0, (System.Drawing.RectangleF)axis.m_rectValueDrawArea);

                        // Draw second axis
                        DrawAxis(axis, AxisSet.Secondary, axis.m_rectValueDrawArea);
                        m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)axis.m_rectValueDrawArea);
                        AxisIntervalObjectsDraw(axis, AxisSet.Secondary, axis.m_dMinimum, axis.m_dMaximum, axis.m_rectValueDrawArea);
                        AxisTitleUnitsDraw(axis, AxisSet.Secondary, axis.m_dMinimum, axis.m_dMaximum, axis.m_rectValueDrawArea);

                        // Display lists queued by the draws above are flushed here, clipped to
                        // this axis's area. The list is then cleared, so that nothing carries over
                        // into the next axis or area.
                        foreach (DisplayList displayList in m_viewXY.m_listPendingDisplayLists)
                        {
                            DrawClippedDisplayList(axis.m_rectValueDrawArea, displayList);
                        }
                        m_viewXY.m_listPendingDisplayLists.Clear();

                        m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)new System.Drawing.Rectangle(axis.m_rectValueDrawArea.X, 0, axis.m_rectValueDrawArea.Width, m_iHeightPixels));
                        AxisTickTextsDraw(axis, axis.m_dMinimum, axis.m_dMaximum);
                        m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)new System.Drawing.Rectangle(axis.m_rectValueDrawArea.X, 0, axis.m_rectValueDrawArea.Width, m_iHeightPixels));
                        AxisTicksDraw(axis, axis.m_dMinimum, axis.m_dMaximum, true);

                        // Draw foreground annotations
                        m_graphicsInternal.SetClipRectangle(GDIRectFEmpty);
                        // Foreground annotations use the frame's unclipped rectangle, so they can
                        // extend beyond the value area.
                        AnnotationsXYDraw(axis, axis.m_dMinimum, axis.m_dMaximum, 0, 1, axis.m_rectValueDrawArea, false);
                    }
                    else
                    {
                        // cornerPos is the value at the left edge of the first area. Example: with
                        // a range of 0 to 100, a 10 percent gap and a scroll position of 105,
                        // cornerPos = 105 - 100 + 10 = 15. The first area then shows 15 to 100,
                        // and the values beyond the maximum go to the second area.
                        double cornerPos = axis.m_dScrollPos - delta + deltaGap;

                        axis.m_rectValueDrawArea.X = MathRoutines.RoundToInt(axis.ValueToCoord(cornerPos));
                        axis.m_rectValueDrawArea.Y = m_viewXY.m_rectDrawArea.Y;
                        axis.m_rectValueDrawArea.Height = m_viewXY.m_rectDrawArea.Height;

                        // On a reversed axis, the first area runs from the left of the draw area
                        // to the pixel of cornerPos, minus one pixel. Otherwise it runs from that
                        // pixel to the right margin line, minus one pixel.
                        if (axis.m_bReversed == true)
                        {
                            int iLeft = m_viewXY.m_rectDrawArea.X;
                            axis.m_rectValueDrawArea.X = iLeft;
                            axis.m_rectValueDrawArea.Width = MathRoutines.RoundToInt(axis.ValueToCoord(cornerPos)) - iLeft - 1;
                        }
                        else
                        {
                            axis.m_rectValueDrawArea.X = MathRoutines.RoundToInt(axis.ValueToCoord(cornerPos));
                            // The right end is measured from the control width minus the right
                            // margin, not from the draw area rectangle.
                            axis.m_rectValueDrawArea.Width = m_iWidthPixels - m_viewXY.m_iMarginRight - axis.m_rectValueDrawArea.X - 1;
                        }

                        axis.m_rectValueDrawArea.Y = m_viewXY.m_rectDrawArea.Y;
                        axis.m_rectValueDrawArea.Height = m_viewXY.m_rectDrawArea.Height;

                        // The area grows by one pixel upward, by one downward and by one to the
                        // right. X is not moved, so the left edge stays at the sweep corner.
                        if (m_viewXY.m_bGraphBordersOverSeries != true)
                        {
                            axis.m_rectValueDrawArea.Y -= 1;
                            axis.m_rectValueDrawArea.Height += 2;
                            axis.m_rectValueDrawArea.Width += 1;
                        }

                        // Tracks whether the primary axis line has been drawn, so that the second
                        // area draws it only when the first area was empty.
                        bool bAxisDrawn = false;

                        // The first area is skipped entirely when the corner pixel lies at or past
                        // the right end, because the width is then zero or negative.
                        if (axis.m_rectValueDrawArea.Width > 0)
                        {
                            // Draw grid lines
                            m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)axis.m_rectValueDrawArea);
                            GridDraw(axis, axis.m_dMinimum, axis.m_dMaximum);

                            // Draw background annotations
                            m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)axis.m_rectValueDrawArea);
                            AnnotationsXYDraw(axis, axis.m_dMinimum, axis.m_dMaximum, 0, area, axis.m_rectValueDrawArea, true);

                            // Draw minor and major ticks
                            m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)new System.Drawing.Rectangle(axis.m_rectValueDrawArea.X, 0, axis.m_rectValueDrawArea.Width, m_iHeightPixels));
                            AxisTicksDraw(axis, axis.m_dMinimum, axis.m_dMaximum, true);

                            m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)axis.m_rectValueDrawArea);
                            AxisTitleUnitsDraw(axis, AxisSet.Primary, axis.m_dMinimum, axis.m_dMaximum, axis.m_rectValueDrawArea);
                            AxisIntervalObjectsDraw(axis, AxisSet.Primary, axis.m_dMinimum, axis.m_dMaximum, axis.m_rectValueDrawArea);

                            // Draw axis
                            m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)m_viewXY.m_rectGraphArea);
                            // The primary axis is clipped to the whole graph area rather than to
                            // the narrowed value area, so that it is not cut at the sweep corner.
                            DrawAxis(axis, AxisSet.Primary, axis.m_rectValueDrawArea);
                            bAxisDrawn = true;
                            BandsDraw(axis);

                            m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)axis.m_rectValueDrawArea);
                            if (bRenderSeriesAfterMap == true)
                            {
                                // cornerPos is passed as the start value, so the series begin at
                                // the sweep corner instead of at the axis minimum.
                                SeriesDraw(axis, axis.m_dMinimum, axis.m_dMaximum, 0, cornerPos, area);
                                IntensitySeriesDraw(axis);
                            }

                            ConstantLinesDraw(axis, axis.m_dMinimum, axis.m_dMaximum);
                            m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)axis.m_rectValueDrawArea);
                            MarkerLabelsDraw(axis, axis.m_dMinimum, axis.m_dMaximum);
                            ConstantLineMarkLabelsDraw(axis, axis.m_dMinimum, axis.m_dMaximum);

                            //draw the dragged points lines
                            DraggedPointsDraw(axis, axis.m_dMinimum, axis.m_dMaximum, 0, (System.Drawing.RectangleF)axis.m_rectValueDrawArea);

                            // The second-area rectangle is computed further down, so at this point
                            // it still holds its value from the previous paint. The secondary axis
                            // is drawn with the first area only when that earlier width was not
                            // positive.
                            if (axis.m_rectValueDrawArea_Second.Width <= 0)
                            {
                                m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)m_viewXY.m_rectDrawArea);
                                DrawAxis(axis, AxisSet.Secondary, axis.m_rectValueDrawArea);
                            }

                            m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)axis.m_rectValueDrawArea);
                            AxisIntervalObjectsDraw(axis, AxisSet.Secondary, axis.m_dMinimum, axis.m_dMaximum, axis.m_rectValueDrawArea);
                            AxisTitleUnitsDraw(axis, AxisSet.Secondary, axis.m_dMinimum, axis.m_dMaximum, axis.m_rectValueDrawArea);

                            foreach (DisplayList displayList in m_viewXY.m_listPendingDisplayLists)
                            {
                                DrawClippedDisplayList(axis.m_rectValueDrawArea, displayList);
                            }
                            m_viewXY.m_listPendingDisplayLists.Clear();

                            m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)new System.Drawing.Rectangle(axis.m_rectValueDrawArea.X, 0, axis.m_rectValueDrawArea.Width, m_iHeightPixels));
                            AxisTickTextsDraw(axis, axis.m_dMinimum, axis.m_dMaximum);
                            m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)new System.Drawing.Rectangle(axis.m_rectValueDrawArea.X, 0, axis.m_rectValueDrawArea.Width, m_iHeightPixels));
                            AxisTicksDraw(axis, axis.m_dMinimum, axis.m_dMaximum, false);

                            // Draw foreground annotations
                            m_graphicsInternal.SetClipRectangle(GDIRectFEmpty);
                            AnnotationsXYDraw(axis, axis.m_dMinimum, axis.m_dMaximum, 0, area, axis.m_rectValueDrawArea, false);
                            m_graphicsInternal.SetClipRectangle(GDIRectFEmpty);

                            // After drawing, the first rectangle is widened to the full control
                            // height. For a normal axis it runs to the control's right edge. For a
                            // reversed axis the new width is taken from the old Right: with X 51,
                            // Width 249 and a control 800 wide, the width becomes 800 - 300 = 500,
                            // and X is kept.
                            axis.m_rectValueDrawArea.Y = 0;
                            axis.m_rectValueDrawArea.Height = m_iHeightPixels;

                            if (axis.m_bReversed == true)
                            {
                                axis.m_rectValueDrawArea.Width = m_iWidthPixels - axis.m_rectValueDrawArea.Right;
                            }
                            else
                            {
                                axis.m_rectValueDrawArea.Width = m_iWidthPixels - axis.m_rectValueDrawArea.X;
                            }
                            m_graphicsInternal.SetClipRectangle(GDIRectFEmpty);
                        }

                        System.Drawing.Rectangle redrawRect = m_viewXY.m_rectDrawArea;
                        // The gap width comes from the control width minus both margins, not from
                        // the draw area. Example: for a control 900 wide with margins of 60 and 40
                        // and a 10 percent gap, the result is 800 * 10 / 100 = 80 pixels.
                        int iGapWidth = MathRoutines.RoundToInt((m_iWidthPixels - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * axis.m_dSweepingGapPercents / 100);

                        // Set the second area rectangle
                        if (axis.m_bReversed == true)
                        {
                            // For a reversed axis, the second area starts at the pixel of
                            // scrollPos - delta. If the gap would cross the left edge of the draw
                            // area, the width becomes the draw width minus the gap; otherwise the
                            // area runs to the right edge.
                            int floorvalue1 = MathRoutines.RoundToInt(axis.ValueToCoord(axis.m_dScrollPos - delta));
                            axis.m_rectValueDrawArea_Second.X = floorvalue1;
                            if (floorvalue1 - iGapWidth < redrawRect.Left)
                            {
                                axis.m_rectValueDrawArea_Second.Width = redrawRect.Right - redrawRect.Left - iGapWidth;
                            }
                            else
                            {
                                axis.m_rectValueDrawArea_Second.Width = redrawRect.Right - floorvalue1;
                            }
                        }
                        else
                        {
                            // For a normal axis, the second area runs from the left edge of the
                            // draw area up to the pixel of scrollPos - delta. If that pixel plus
                            // the gap passes the right margin line, the start is pushed right by
                            // the overflow. Example: with the line at 860, a pixel of 820 and a
                            // gap of 80, the sum is 900, which is 40 too far, so X moves right by
                            // 40 and the width becomes 820 - X.
                            int floorvalue2 = MathRoutines.RoundToInt(axis.ValueToCoord(axis.m_dScrollPos - delta));
                            axis.m_rectValueDrawArea_Second.X = redrawRect.X;

                            if (floorvalue2 + iGapWidth > m_iWidthPixels - m_viewXY.m_iMarginRight)
                            {
                                axis.m_rectValueDrawArea_Second.X += floorvalue2 + iGapWidth - (m_iWidthPixels - m_viewXY.m_iMarginRight);
                            }
                            axis.m_rectValueDrawArea_Second.Width = floorvalue2 - axis.m_rectValueDrawArea_Second.X;
                        }
                        axis.m_rectValueDrawArea_Second.Y = redrawRect.Y;
                        axis.m_rectValueDrawArea_Second.Height = redrawRect.Height;

                        // X is reduced by one and Width increased by one, so the area gains one
                        // pixel on the left while its right edge stays put. Y and Height grow by
                        // one pixel in each direction.
                        if (m_viewXY.m_bGraphBordersOverSeries != true)
                        {
                            axis.m_rectValueDrawArea_Second.X -= 1;
                            axis.m_rectValueDrawArea_Second.Y -= 1;
                            axis.m_rectValueDrawArea_Second.Height += 2;
                            axis.m_rectValueDrawArea_Second.Width += 1;
                        }

                        // The second area is drawn only when it has positive width after the gap
                        // adjustment.
                        if (axis.m_rectValueDrawArea_Second.Width > 0)
                        {
                            // Draw grid lines
                            m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)axis.m_rectValueDrawArea_Second);
                            // Every range in this area is shifted up by delta, so that 0 to 100
                            // becomes 100 to 200. Values past the maximum are then plotted in the
                            // left part of the plot at the same pixel scale.
                            GridDraw(axis, axis.m_dMinimum + delta, axis.m_dMaximum + delta);

                            // Draw background annotations
                            m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)axis.m_rectValueDrawArea_Second);
                            // Area index 1 together with the area count tells the annotation
                            // drawing that this is the second of the split areas.
                            AnnotationsXYDraw(axis, axis.m_dMinimum + delta, axis.m_dMaximum + delta, 1, area, axis.m_rectValueDrawArea_Second, true);

                            // Draw minor and major ticks
                            System.Drawing.Rectangle secondClippingRect = new System.Drawing.Rectangle(axis.m_rectValueDrawArea_Second.X, 0, axis.m_rectValueDrawArea_Second.Width, m_iHeightPixels);
                            m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)secondClippingRect);
                            AxisTicksDraw(axis, axis.m_dMinimum + delta, axis.m_dMaximum + delta, true);

                            m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)axis.m_rectValueDrawArea_Second);
                            AxisTitleUnitsDraw(axis, AxisSet.Primary, axis.m_dMinimum + delta, axis.m_dMaximum + delta, axis.m_rectValueDrawArea_Second);
                            AxisIntervalObjectsDraw(axis, AxisSet.Primary, axis.m_dMinimum + delta, axis.m_dMaximum + delta, axis.m_rectValueDrawArea_Second);

                            // Draw axis
                            if (!bAxisDrawn)
                            {
                                // The primary axis is drawn here only when the first area was
                                // skipped, so each sweeping axis draws it at most once per frame.
                                m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)m_viewXY.m_rectGraphArea);
                                DrawAxis(axis, AxisSet.Primary, axis.m_rectValueDrawArea_Second);
                                bAxisDrawn = true;
                            }

                            m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)axis.m_rectValueDrawArea_Second);
                            if (bRenderSeriesAfterMap == true)
                            {
                                SeriesDraw(axis, axis.m_dMinimum + delta, axis.m_dMaximum + delta, 1, axis.m_dMinimum + delta, area);
                                IntensitySeriesDraw(axis);
                            }

                            ConstantLinesDraw(axis, axis.m_dMinimum + delta, axis.m_dMaximum + delta);
                            MarkerLabelsDraw(axis, axis.m_dMinimum + delta, axis.m_dMaximum + delta);
                            ConstantLineMarkLabelsDraw(axis, axis.m_dMinimum + delta, axis.m_dMaximum + delta);

                            //draw the dragged points lines
                            m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)m_viewXY.m_rectDrawArea);
                            DraggedPointsDraw(axis, axis.m_dMinimum + delta, axis.m_dMaximum + delta, 1, (System.Drawing.RectangleF)axis.m_rectValueDrawArea_Second);

                            // Draw second axis
                            DrawAxis(axis, AxisSet.Secondary, axis.m_rectValueDrawArea_Second);

                            m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)secondClippingRect);
                            // Here the secondary interval objects and titles receive the
                            // full-height column rather than the value area.
                            AxisIntervalObjectsDraw(axis, AxisSet.Secondary, axis.m_dMinimum + delta, axis.m_dMaximum + delta, secondClippingRect);
                            AxisTitleUnitsDraw(axis, AxisSet.Secondary, axis.m_dMinimum + delta, axis.m_dMaximum + delta, secondClippingRect);

                            foreach (DisplayList displayList in m_viewXY.m_listPendingDisplayLists)
                            {
                                DrawClippedDisplayList(secondClippingRect, displayList);
                            }
                            m_viewXY.m_listPendingDisplayLists.Clear();
                            m_graphicsInternal.SetClipRectangle(GDIRectFEmpty);

                            m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)secondClippingRect);
                            AxisTickTextsDraw(axis, axis.m_dMinimum + delta, axis.m_dMaximum + delta);
                            m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)secondClippingRect);
                            AxisTicksDraw(axis, axis.m_dMinimum + delta, axis.m_dMaximum + delta, false);

                            // Draw foreground annotations
                            m_graphicsInternal.SetClipRectangle(GDIRectFEmpty);
                            AnnotationsXYDraw(axis, axis.m_dMinimum + delta, axis.m_dMaximum + delta, 1, area, axis.m_rectValueDrawArea_Second, false);
                            m_graphicsInternal.SetClipRectangle(GDIRectFEmpty);

                            // After drawing, the second rectangle's height is set to the control
                            // height, and its Y stays at the top of the draw area.
                            axis.m_rectValueDrawArea_Second.Height = m_iHeightPixels;
                            m_graphicsInternal.SetClipRectangle(GDIRectFEmpty);
                        }
                    }
                }
                else
                {
                    // A non-sweeping axis has a single area: the draw area, enlarged by one pixel
                    // on each side unless the borders are drawn over the series.
                    axis.m_rectValueDrawArea = m_viewXY.m_rectDrawArea;
                    if (!m_viewXY.m_bGraphBordersOverSeries)
                    {
                        axis.m_rectValueDrawArea.X -= 1;
                        axis.m_rectValueDrawArea.Y -= 1;
                        axis.m_rectValueDrawArea.Width += 2;
                        axis.m_rectValueDrawArea.Height += 2;
                    }
                    m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)axis.m_rectValueDrawArea);
                    // Draw grid lines
                    GridDraw(axis, axis.m_dMinimum, axis.m_dMaximum);

                    // Draw background annotations
                    m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)axis.m_rectValueDrawArea);
                    AnnotationsXYDraw(axis, axis.m_dMinimum, axis.m_dMaximum, 0, 1, axis.m_rectValueDrawArea, true);

                    // Draw minor and major ticks
                    m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)new System.Drawing.Rectangle(axis.m_rectValueDrawArea.X, 0, axis.m_rectValueDrawArea.Width, m_iHeightPixels));
                    AxisTicksDraw(axis, axis.m_dMinimum, axis.m_dMaximum, true);

                    m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)axis.m_rectValueDrawArea);
                    AxisTitleUnitsDraw(axis, AxisSet.Primary, axis.m_dMinimum, axis.m_dMaximum, axis.m_rectValueDrawArea);
                    // Interval objects get the draw area without the one-pixel growth, while
                    // titles and series use the axis rectangle.
                    AxisIntervalObjectsDraw(axis, AxisSet.Primary, axis.m_dMinimum, axis.m_dMaximum, m_viewXY.m_rectDrawArea);

                    // Draw axis
                    DrawAxis(axis, AxisSet.Primary, axis.m_rectValueDrawArea);
                    BandsDraw(axis);

                    m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)axis.m_rectValueDrawArea);
                    if (bRenderSeriesAfterMap == true)
                    {
                        SeriesDraw(axis, axis.m_dMinimum, axis.m_dMaximum, 0, axis.m_dMinimum, 1);
                        IntensitySeriesDraw(axis);
                    }

                    ConstantLinesDraw(axis, axis.m_dMinimum, axis.m_dMaximum);
                    m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)axis.m_rectValueDrawArea);
                    MarkerLabelsDraw(axis, axis.m_dMinimum, axis.m_dMaximum);
                    ConstantLineMarkLabelsDraw(axis, axis.m_dMinimum, axis.m_dMaximum);

                    //draw the dragged points lines
                    DraggedPointsDraw(axis, axis.m_dMinimum, axis.m_dMaximum, 0, (System.Drawing.RectangleF)axis.m_rectValueDrawArea);

                    // Draw second axis
                    DrawAxis(axis, AxisSet.Secondary, axis.m_rectValueDrawArea);
                    m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)axis.m_rectValueDrawArea);
                    AxisIntervalObjectsDraw(axis, AxisSet.Secondary, axis.m_dMinimum, axis.m_dMaximum, m_viewXY.m_rectDrawArea);
                    AxisTitleUnitsDraw(axis, AxisSet.Secondary, axis.m_dMinimum, axis.m_dMaximum, axis.m_rectValueDrawArea);

                    foreach (DisplayList displayList in m_viewXY.m_listPendingDisplayLists)
                    {
                        DrawClippedDisplayList(axis.m_rectValueDrawArea, displayList);
                    }
                    m_viewXY.m_listPendingDisplayLists.Clear();

                    // Draw minor and major ticks
                    m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)new System.Drawing.Rectangle(axis.m_rectValueDrawArea.X, 0, axis.m_rectValueDrawArea.Width, m_iHeightPixels));
                    AxisTickTextsDraw(axis, axis.m_dMinimum, axis.m_dMaximum);
                    m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)new System.Drawing.Rectangle(axis.m_rectValueDrawArea.X, 0, axis.m_rectValueDrawArea.Width, m_iHeightPixels));
                    AxisTicksDraw(axis, axis.m_dMinimum, axis.m_dMaximum, false);

                    // Draw foreground annotations
                    m_graphicsInternal.SetClipRectangle(GDIRectFEmpty);
                    AnnotationsXYDraw(axis, axis.m_dMinimum, axis.m_dMaximum, 0, 1, axis.m_rectValueDrawArea, false);
                    m_graphicsInternal.SetClipRectangle(GDIRectFEmpty);
                }
            }

            // Y axes are drawn after every X-axis pass, so they end up over the series. The second
            // layered-objects pass follows as the last chart content.
            YAxesDraw();
            DrawLayeredObjects(true, false);

            // Restore the original layout values
            if (m_bDontSetLayout == true)
            {
                // Restores the alignments that were saved when m_bDontSetLayout was set, and
                // clears the flag first. The title, units and major-tick arrays have their own
                // counters that advance only for non-null objects, so those arrays hold one entry
                // per existing object in axis order. The alignment array is indexed by axis
                // position.
                m_bDontSetLayout = false;
                int iHorizTextIndex = 0, iHorizUnitsIndex = 0, iTicksIndex = 0, iMinTicksIndex = 0;
                for (int n = 0; n < m_iLayoutCount; n++)
                {
                    Arction.WPF.LightningChartUltimate.Axes.AxisY axis = m_yAxes[n];
                    if (axis.m_title != null)
                    {
                        axis.m_title.m_enumHorizAlign = m_pHorizTextLayout[iHorizTextIndex++];
                    }
                    if (axis.m_units != null)
                    {
                        axis.m_units.m_enumHorizAlign = m_pHorizUnitsLayout[iHorizUnitsIndex++];
                    }
                    axis.m_enumAlignment = m_pAlignmentLayout[n];
                    if (axis.m_majorTickStyle != null)
                    {
                        axis.m_majorTickStyle.m_enumAlignment = m_pTicksLayout[iTicksIndex++];
                    }
                    if (axis.m_minorTickStyle != null)
                    {
                        axis.m_minorTickStyle.m_enumAlignment = m_pMinTicksLayout[iMinTicksIndex];
                    }
                }
            }
            m_graphicsInternal.GetClipRectangleF();
            // For WPF, the graph area snapshot taken before UpdateAxisPlacements is restored, and
            // placement is run again against it.
            if (m_renderTarget == Target.WPF)
            {
                m_viewXY.m_rectGraphArea = rectGraphArea;
                UpdateAxisPlacements();
            }
            m_graphicsInternal.SetClipRectangle(GDIRectFEmpty);

            RenderMisc();
            PaintForeground();

            // Polygon series are rendered here, after the foreground has been painted.
            foreach (SeriesXY.PolygonSeries series in m_viewXY.m_listPolygonSeries)
            {
                series.PolygonSeriesRenderIntoPaint();
            }

            // The tile fade effect is restored for visible tile layers before the frame is
            // finished.
            FadeInOutEffectFixAfterMouseMove();
            FinishRendering();
            NotifyViewRendered(m_viewXY);

            // An explicit redraw is forced only for the Chart and Dashboard control types.
            if (m_controlType == ControlType.Chart || m_controlType == ControlType.Dashboard)
            {
                ForceRedrawControl();
            }

            m_graphicsInternal.PopClipRectangle();

            // The renderer is dropped here, so any helper that checks m_graphicsInternal, such as
            // DrawMap, does nothing outside a paint.
            m_graphicsInternal = null;

            // Puts back the render target that was current before this paint began.
            m_renderTarget = currentTarget;
            m_viewXY.ReleaseRenderingData();
            ResetCalculationData();
            ResetInitEffectCalculations();
        }

        /// <summary>
        /// Draws the annotations that belong to one X axis and one area, from either the background
        /// list or the foreground list, both filled by MainPaint. Each annotation is drawn
        /// individually first. The display lists of annotations with layer grouping enabled are
        /// gathered and drawn together in one batch at the end, after all the individual draws.
        /// MainPaint calls this once with bBehind set and once without it for each area.
        /// </summary>
        private void AnnotationsXYDraw(Axes.AxisX axisX, double dMin, double dMax, int area, int areaCount, System.Drawing.Rectangle rectArea, bool bBehind)
        {
            List<DisplayList> listGroupedDisplayLists = new List<DisplayList>();
            if (bBehind == true)
            {
                foreach (Annot.AnnotationXY anno in m_listAnnotationsXYBackground)
                {
                    // The operands are compared as object references, so only annotations bound to
                    // this exact axis instance are drawn, whatever equality the types define.
                    if ((object)anno.m_axisX == (object)axisX)
                    {
                        // Handle graphics are cleared before each redraw, so the list afterwards
                        // holds only this frame's display lists. That keeps the grouped batch free
                        // of duplicates from earlier frames.
                        anno.m_listHandleGraphics.Clear();
                        AnnotationXYDraw(dMin, dMax, area, areaCount, rectArea, anno);
                        if (anno.m_bLayerGrouping == true)
                        {
                            listGroupedDisplayLists.AddRange(anno.m_listHandleGraphics);
                        }
                    }
                }
            }
            else
            {
                foreach (Annot.AnnotationXY anno in m_listAnnotationsXYForeground)
                {
                    if ((object)anno.m_axisX == (object)axisX)
                    {
                        anno.m_listHandleGraphics.Clear();
                        AnnotationXYDraw(dMin, dMax, area, areaCount, rectArea, anno);
                        if (anno.m_bLayerGrouping == true)
                        {
                            listGroupedDisplayLists.AddRange(anno.m_listHandleGraphics);
                        }
                    }
                }
            }

            // Grouped display lists are drawn after all non-grouped drawing in this call. When no
            // annotation uses grouping, the list passed is empty.
            m_graphicsInternal.DrawAllDisplayListsXY(listGroupedDisplayLists);
        }


        /// <summary>
        /// Sets the stored last title height to -1 on the visible X and Y axes; the titles of
        /// invisible axes keep their values. MainPaint calls this once before layout and once at
        /// the end of the frame.
        /// </summary>
        private void ResetInitEffectCalculations()
        {
            if (m_viewXY != null)
            {
                foreach (Axes.AxisX axisX in m_viewXY.m_listXAxes)
                {
                    if (axisX.m_bVisible == true)
                    {
                        axisX.m_title.m_fLastHeight = -1;
                    }
                }

                foreach (Axes.AxisY axisY in m_viewXY.m_listYAxes)
                {
                    if (axisY.m_bVisible == true)
                    {
                        axisY.m_title.m_fLastHeight = -1;
                    }
                }
            }
        }


        /// <summary>
        /// Calls the fade-in restore on each visible tile layer of the map once the frame has been
        /// drawn. It does nothing when there is no view or no map.
        /// </summary>
        private void FadeInOutEffectFixAfterMouseMove()
        {
            if (m_viewXY != null && m_viewXY.m_map != null)
            {
                Arction.WPF.LightningChartUltimate.Maps.Map map = m_viewXY.m_map;
                foreach (Maps.TileLayer layer in map.m_listTileLayers)
                {
                    if (layer.m_bVisible == true)
                    {
                        layer.FadeInEffectRestore();
                    }
                }
            }
        }

        /// <summary>
        /// Draws the visible tile layers whose above-vector-map flag matches the argument, in list
        /// order, so later layers are drawn over earlier ones. Before drawing, it saves the clip
        /// and the transform. The clip is set to the draw area, and for non-WPF devices the
        /// transform is reset, so tiles are placed in untransformed device space. Afterwards both
        /// the transform and the clip are restored, so callers see no change.
        /// </summary>
        private void DrawMapTiles(bool bAboveVectorMap)
        {
            if (m_viewXY != null && m_viewXY.m_map != null && m_viewXY.m_map.m_listTileLayers != null)
            {
                System.Drawing.RectangleF rectClip = m_graphicsInternal.GetClipRectangleF();

                m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)m_viewXY.m_rectDrawArea);
                System.Drawing.Drawing2D.Matrix matrix;
                if (m_renderDevice.Target == Target.Direct2D)
                {
                    matrix = m_graphicsInternal.m_graphicsD2D.Transform;
                }
                else
                {
                    matrix = m_graphicsInternal.m_graphicsGDI.Transform;
                }

                // The WPF device keeps its offset transform for the tiles; the other devices draw
                // them with an identity transform.
                if (m_renderDevice.Target != Target.WPF)
                {
                    if (m_renderDevice.Target == Target.Direct2D)
                    {
                        m_graphicsInternal.m_graphicsD2D.ResetTransform();
                    }
                    else
                    {
                        m_graphicsInternal.m_graphicsGDI.ResetTransform();
                    }
                }

                foreach (Maps.TileLayer layer in m_viewXY.m_map.m_listTileLayers)
                {
                    if (layer.m_bVisible == true && layer.m_bAboveVectorMap == bAboveVectorMap)
                    {
                        layer.DrawTiles(false);
                    }
                }

                if (m_renderDevice.Target == Target.Direct2D)
                {
                    m_graphicsInternal.m_graphicsD2D.Transform = matrix;
                }
                else
                {
                    m_graphicsInternal.m_graphicsGDI.Transform = matrix;
                }

                m_graphicsInternal.SetClipRectangle(rectClip);
            }
        }

        /// <summary>
        /// Builds the map attribution text from the visible tile layer types and draws it as a
        /// screen-coordinate annotation in the bottom-right corner of the graph margins. The
        /// transform is saved on entry and restored on exit. When no visible tile layer exists,
        /// nothing is drawn.
        /// </summary>
        private void DrawMapLicensingText()
        {
            System.Drawing.Drawing2D.Matrix mTemp = null;
            if (m_renderDevice.Target == Target.Direct2D)
            {
                mTemp = m_graphicsInternal.m_graphicsD2D.Transform;
            }
            else
            {
                mTemp = m_graphicsInternal.m_graphicsGDI.Transform;
            }

            bool bMapSatellite = false;
            bool bMapNormal = false;
            bool bMapSurface = false;
            bool bLicenseDefaultTiles = false;
            // Any layer type other than Satellite or Normal counts as a surface layer. Terrain
            // shading on such a layer also adds the shading attribution.
            if (m_viewXY != null && m_viewXY.m_map != null && 0 < m_viewXY.m_map.m_listTileLayers.Count)
            {
                foreach (Maps.TileLayer layer in m_viewXY.m_map.m_listTileLayers)
                {
                    if (layer.m_bVisible == true)
                    {
                        if (layer.m_layerType == Maps.TileLayer.LayerType.Satellite)
                        {
                            bMapSatellite = true;
                        }
                        else if (layer.m_layerType == Maps.TileLayer.LayerType.Normal)
                        {
                            bMapNormal = true;
                        }
                        else
                        {
                            bMapSurface = true;
                            if (layer.m_bTerrainShading == true)
                            {
                                bLicenseDefaultTiles = true;
                            }
                        }
                    }
                }
            }

            if (bMapSatellite == true || bMapNormal == true || bMapSurface == true)
            {
                string strText = "";
                // A satellite layer without a normal layer selects one attribution. A normal layer
                // alone selects another, and both together select a combined one. With only
                // surface layers, the string stays empty here and is replaced below.
                if (bMapSatellite == true && bMapNormal == false)
                {
                    strText = "Tiles \u00a9 Arction Ltd";
                }
                if (bMapNormal == true)
                {
                    if (bMapSatellite == true)
                    {
                        strText = "Tiles \u00a9 Arction Ltd, ImagerySat by ESRI";
                    }
                    else
                    {
                        strText = "Tiles \u00a9 OpenStreetMap contributors";
                    }
                }
                m_pTextLicensingText.m_strText = strText;

                // Surface attribution is appended to the other attributions when any exist, and
                // otherwise replaces the empty text. The shading attribution is then appended in
                // either case.
                if (bMapSurface == true)
                {
                    if (bMapSatellite == true || bMapNormal == true)
                    {
                        m_pTextLicensingText.m_strText += ", DTM \u00a9 NLS";
                    }
                    else
                    {
                        m_pTextLicensingText.m_strText = "DTM \u00a9 NLS";
                    }

                    if (bLicenseDefaultTiles == true)
                    {
                        m_pTextLicensingText.m_strText += ", USGS Terrain shade";
                    }
                }

                // One-time setup, run while the annotation has no owner yet. Because
                // SetSubNodeOwners gives it one at the end, later frames skip this block, and the
                // style set here applies from the first draw onward.
                if (m_pTextLicensingText.m_owner == null || m_pTextLicensingText.m_parentChart == null)
                {
                    m_pTextLicensingText.m_textStyle.m_font = new WPFFont(System.Drawing.FontFamily.GenericSansSerif, 8, System.Drawing.FontStyle.Regular);
                    m_pTextLicensingText.m_locationCoordSystem = CoordinateSystem.ScreenCoordinates;
                    m_pTextLicensingText.m_sizing = AnnotationXYSizing.ScreenCoordinates;
                    m_pTextLicensingText.m_shadow.m_bVisible = false;
                    m_pTextLicensingText.m_textStyle.m_color = System.Drawing.Color.Black;
                    m_pTextLicensingText.m_textStyle.m_shadow.m_style = TextShadowStyle.HighContrast;
                    m_pTextLicensingText.m_textStyle.m_shadow.m_contrastColor = System.Drawing.Color.FromArgb(100, 255, 255, 255);
                    m_pTextLicensingText.m_bMoveByMouse = false;
                    m_pTextLicensingText.m_fill.m_enumStyle = RectFillStyle.None;
                    m_pTextLicensingText.m_bBorderVisible = false;
                    m_pTextLicensingText.m_lineStyleArrow.m_color = System.Drawing.Color.Transparent;
                    m_pTextLicensingText.SetSubNodeOwners(m_viewXY);
                }

                System.Drawing.Rectangle rectTextSize = m_graphicsInternal.TextRectangle(m_pTextLicensingText.m_strText, m_pTextLicensingText.m_textStyle.m_font.m_fontWinforms);
                // The box size is the measured text size plus five pixels of padding in each
                // dimension.
                m_pTextLicensingText.m_sizeScreenCoords = new SizeFloatXY(m_pTextLicensingText, (float)(rectTextSize.Width + 5), (float)(rectTextSize.Height + 5));

                // The location is the centre of the box, placed five pixels inside the
                // bottom-right corner of the margins. Example: with a control 800 wide, a right
                // margin of 20 and a box 100 wide, fX = 800 - 20 - 50 - 5 = 725, so the box's
                // right edge lies at 775. fY uses half the text height, not half the box height.
                float fX = (float)(m_iWidthPixels - m_viewXY.m_iMarginRight - m_pTextLicensingText.m_sizeScreenCoords.m_fWidth / 2 - 5);
                float fY = (float)(m_iHeightPixels - m_viewXY.m_iMarginBottom - rectTextSize.Height / 2 - 5);

                m_pTextLicensingText.m_pnLocationScreenCoords = new PointFloatXY(m_pTextLicensingText, fX, fY);
                // Recalculation is flagged so that the new size and location are used for this
                // draw rather than cached values.
                m_pTextLicensingText.RecalculationRequired[0] = true;

                // The annotation is drawn as a single area with an empty area rectangle, using the
                // range of its own X axis.
                AnnotationXYDraw(m_pTextLicensingText.m_axisX.m_dMinimum, m_pTextLicensingText.m_axisX.m_dMaximum, 0, 1, System.Drawing.Rectangle.Empty, m_pTextLicensingText);
            }

            // Restores the transform saved on entry, undoing any change made while drawing the
            // annotation.
            if (m_renderDevice.Target == Target.Direct2D)
            {
                m_graphicsInternal.m_graphicsD2D.Transform = mTemp;
            }
            else
            {
                m_graphicsInternal.m_graphicsGDI.Transform = mTemp;
            }
        }

        /// <summary>
        /// Draws the whole vector map: it prepares the map, clips to the draw area, draws every
        /// layer and then the overlays. It returns without drawing when there is no view, no
        /// renderer or no layer array.
        /// </summary>
        private void DrawMap()
        {
            if (m_viewXY == null || m_graphicsInternal == null)
            {
                return;
            }

            Maps.Map map = m_viewXY.m_map;
            if (map.m_layers == null)
            {
                return;
            }

            PrepareMapDrawing(map);

            m_graphicsInternal.SetClipRectangle((System.Drawing.RectangleF)m_viewXY.m_rectDrawArea);
            // The layer range is inclusive from index 0 to the last index. An empty layer array
            // gives the range 0 to -1.
            DrawMapLayers(map, 0, map.m_layers.Length - 1);

            DrawMapOverlays(map);
        }
    }
}
