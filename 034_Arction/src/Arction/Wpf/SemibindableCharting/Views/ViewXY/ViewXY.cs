/*
 * Zooming, panning and map mouse-over handling for the XY view. The private zoom helpers compute a
 * new range around a centre pixel for linear and logarithmic axes and apply it with SetRange. Pan
 * and PanByTouch follow one sequence: collect axes, let PanAxes store proposed ranges in
 * GraphNewMin/GraphNewMax, raise a cancelable before-event, and, unless it was cancelled, commit
 * the ranges with TakeOverNewMinMaxValue and raise an after-event. ZoomPanState moves through
 * BeforePan, DoPanOrZoom and AfterPan, and is always reset to NoZoomPan at the end. Painting is
 * held off by raising m_rdSurface.PaintSuspendCount under its SyncRoot lock and lowering it again
 * afterwards. DetermineMouseOverMapItem hit-tests map lines and regions under the mouse and
 * updates the map's mouse-over state and MapItemTooltip.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.Maps;

namespace Arction.Wpf.SemibindableCharting.Views.ViewXY
{
    /// <summary>
    /// ViewXY is a class that creates basic two dimensional Cartesian coordinate system.
    /// </summary>
    public partial class ViewXY : View2D
    {
        #region Magic methods

        /// <summary>
        /// Despite the zoom name, the linear branch moves the range by 1% of its span and keeps its
        /// width, while the log branch multiplies both ends by the log base squared. bUnzoom
        /// chooses the direction. The parameter is typed AxisBase, so it may be an X axis as well
        /// as a Y axis.
        /// </summary>
        void Zoom_AxesYBases(bool bUnzoom, AxisBase axisYBase)
        {
            // +1 moves the range toward larger values and -1 toward smaller ones.
            int iZoomUnzoom = bUnzoom ? -1 : 1;

            // On a reversed XY axis the sign flips, so the same request moves the values the other
            // way.
            if (axisYBase is AxisXYBase && (axisYBase as AxisXYBase).m_bReversed)
            {
                iZoomUnzoom = -iZoomUnzoom;
            }

            // linear scale
            if (axisYBase.m_scaleType == AxisScaleType.Linear)
            {
                // The old minimum and maximum are saved before SetRange changes them, because
                // ValidateAxis receives the previous range.
                double dRange = axisYBase.m_dMaximum - axisYBase.m_dMinimum;
                double dMin = axisYBase.m_dMinimum;
                double dMax = axisYBase.m_dMaximum;

                double dInitMin = 0;
                double dInitMax = 0;

                // Only an AxisX at a fixed position takes the pixel-based path. Any other axis is
                // shifted directly in value space.
                AxisX axis = axisYBase as AxisX;
                if (axis != null && axis.IsAxisXatFixedPosition2())
                {
                    // The plot width minus 2 pixels is divided by 100 with integer division, which
                    // truncates toward zero. For example, RealWidth 1000 with margins 50 and 50
                    // gives 898/100 = 8 pixels when moving forward and -8 when moving back.
                    int iMargins = 2;
                    int iMarginPlot = iZoomUnzoom * (m_rdSurface.RealWidth - this.m_iMarginLeft - this.m_iMarginRight - iMargins) / 100;

                    // The new limits are the values at the plot edges moved by that pixel step, so
                    // the pixel-to-value mapping of this axis decides the value shift.
                    dInitMin = axis.PixelValueToValueXAxis(m_iMarginLeft + iMarginPlot);
                    dInitMax = axis.PixelValueToValueXAxis(m_rdSurface.RealWidth - m_iMarginRight + iMarginPlot);
                }
                else
                {
                    // For example, min 0 and max 100 with iZoomUnzoom = 1 give a new range of 1 to
                    // 101. On a reversed axis (-1) the result is -1 to 99.
                    dInitMin = axisYBase.m_dMinimum + (iZoomUnzoom * dRange / 100.0);
                    dInitMax = dInitMin + dRange;
                }
                // Set zoomed values
                axisYBase.SetRange(dInitMin, dInitMax);

                // ValidateAxis is passed the range from before SetRange.
                axisYBase.ValidateAxis(dMin, dMax);
                return;
            }

            // logarithmic scale
            double dLogPow = Math.Pow((double)axisYBase.m_dLogBase, iZoomUnzoom * 2.0);
            // Both ends are multiplied by base^(±2). With base 10, a range of 1 to 1000 becomes
            // 100 to 100000 going forward and 0.01 to 10 going back.
            double dLogInitMin = axisYBase.m_dMinimum * dLogPow;
            double dLogInitMax = axisYBase.m_dMaximum * dLogPow;

            // If the new minimum falls below m_dZeroLogClamp, only the minimum is set to the
            // clamp, directly on the field and without SetRange. The maximum keeps its value and
            // the step ends there.
            if (dLogInitMin < axisYBase.m_dZeroLogClamp)
            {
                axisYBase.m_dMinimum = axisYBase.m_dZeroLogClamp;
                return;
            }

            // An overflow to infinity at either end leaves the axis unchanged.
            if (double.IsInfinity(dLogInitMin) || double.IsInfinity(dLogInitMax))
            {
                return;
            }
            // The previous range is kept for ValidateAxis, as in the linear branch.
            double dOldMin = axisYBase.m_dMinimum;
            double dOldMax = axisYBase.m_dMaximum;
            // Set zoomed values
            axisYBase.SetRange(dLogInitMin, dLogInitMax);

            axisYBase.ValidateAxis(dOldMin, dOldMax);
        }

        /// <summary>
        /// Zooms an X axis around iCenterPixel so that the value under that pixel stays in place.
        /// The new span is the zoom factor times the old span when zooming in, and the old span
        /// divided by the factor when zooming out. If the value at the centre pixel is NaN, nothing
        /// changes.
        /// </summary>
        void Zoom_XAxisX(bool bZoomOut, AxisX axisX, int iCenterPixel)
        {
            double dZoomFactor = m_zoomPanOptions.m_dZoomFactor;

            double dXMinInitial = 0.0;
            // The value under the centre pixel anchors the zoom, and both branches skip the zoom
            // when it is NaN.
            axisX.CoordToValue(iCenterPixel, out dXMinInitial, true, false);

            // linear scale
            if (axisX.m_scaleType == AxisScaleType.Linear)
            {
                if (double.IsNaN(dXMinInitial) == false)
                {
                    // pixel width of target drawing area
                    int iMaxWidthTargetPx = m_rdSurface.RealWidth - this.m_iMarginRight - this.m_iMarginLeft;
                    // These are pixel distances from the centre to the left and right plot edges.
                    // They split the new span so that the centre keeps its relative position.
                    int iFromLeftPx = iCenterPixel - m_iMarginLeft;
                    int iFromRightPx = m_rdSurface.RealWidth - m_iMarginRight - iCenterPixel;

                    // An axis that is not at a fixed position is zoomed in value space. A
                    // fixed-position axis goes through the pixel-to-value conversion that follows.
                    if (axisX.IsAxisXatFixedPosition(0) == false)
                    {
                        double newRange;

                        newRange = axisX.m_dMaximum - axisX.m_dMinimum;
                        // Example: min 0, max 100, plot width 800, centre 200 px from the left
                        // (value 25) and factor 0.5 when zooming in. transform = 50, new min = 25
                        // - 50*200/800 = 12.5, new max = 25 + 50*600/800 = 62.5.
                        double transform = bZoomOut ? 1 / dZoomFactor * newRange : dZoomFactor * newRange;

                        if (axisX.m_bReversed == false)
                        {
                            axisX.SetRange(dXMinInitial - transform * iFromLeftPx / (double)iMaxWidthTargetPx,
                                dXMinInitial + transform * iFromRightPx / (double)iMaxWidthTargetPx);
                        }
                        else
                        {
                            // On a reversed axis values grow from right to left, so the left and
                            // right pixel distances swap roles.
                            axisX.SetRange(dXMinInitial - transform * iFromRightPx / (double)iMaxWidthTargetPx,
                                dXMinInitial + transform * iFromLeftPx / (double)iMaxWidthTargetPx);
                        }

                        return;
                    }

                    // Here the zoom is done in pixels. The plot width is scaled by the factor, and
                    // the left and right edge pixels are placed around the centre in the same
                    // proportions.
                    double dZoomRangePx = bZoomOut ? 1 / dZoomFactor * iMaxWidthTargetPx : dZoomFactor * iMaxWidthTargetPx;

                    // The casts to int truncate, so the zoomed edges can land up to one pixel
                    // inside the exact positions.
                    int iZoomPosLeft = (int)(iCenterPixel - dZoomRangePx * iFromLeftPx / iMaxWidthTargetPx);
                    int iZoomPosRight = (int)(iCenterPixel + dZoomRangePx * iFromRightPx / iMaxWidthTargetPx);
                    double newStartX = 0;
                    axisX.CoordToValue(iZoomPosLeft, out newStartX, true, false);
                    double newEndX = 0;
                    axisX.CoordToValue(iZoomPosRight, out newEndX, true, false);

                    // If either edge has no value, the axis keeps its range.
                    if (double.IsNaN(newStartX) == false && double.IsNaN(newEndX) == false)
                    {
                        // The two values are ordered before SetRange, so the new minimum is always
                        // the smaller one whatever the axis direction.
                        if (newStartX < newEndX)
                        {
                            axisX.SetRange(newStartX, newEndX);
                        }
                        else
                        {
                            axisX.SetRange(newEndX, newStartX);
                        }
                    }

                    return;
                }
            }
            else
            {
                // The logarithmic branch always works in pixels. It scales the distances from the
                // centre to each plot edge by the factor and converts the resulting screen
                // positions back to values.
                if (double.IsNaN(dXMinInitial) == false)
                {
                    int iFromLeftPx = iCenterPixel - m_iMarginLeft;
                    int iFromRightPx = m_rdSurface.RealWidth - m_iMarginRight - iCenterPixel;
                    // dZoomFactor1 is the factor when zooming in and its reciprocal when zooming
                    // out, the same rule as the linear branch.
                    double dZoomFactor1 = bZoomOut ? 1 / dZoomFactor : dZoomFactor;

                    // Value for from left
                    double dZoomPosLeft = dZoomFactor1 * iFromLeftPx;
                    // Value for from right
                    double dZoomPosRight = dZoomFactor1 * iFromRightPx;

                    // Truncating the scaled distances to whole pixels keeps the edge positions on
                    // integer coordinates for CoordToValue.
                    int iZoomScreenLeft = iCenterPixel - (int)dZoomPosLeft;
                    int iZoomScreenRight = iCenterPixel + (int)dZoomPosRight;
                    double dXMinNew;
                    axisX.CoordToValue(iZoomScreenLeft, out dXMinNew, false, false);
                    double dXMaxNew;
                    axisX.CoordToValue(iZoomScreenRight, out dXMaxNew, false, false);

                    // On a reversed axis the value at the right pixel is the smaller one, so the
                    // pair is swapped before SetRange.
                    if (axisX.m_bReversed == false)
                    {
                        axisX.SetRange(dXMinNew, dXMaxNew);
                    }
                    else
                    {
                        axisX.SetRange(dXMaxNew, dXMinNew);
                    }
                }
            }
        }

        /// <summary>
        /// Zooms a Y axis around fCenterY, whose value the caller passes in as dCenterValue, inside
        /// the segment given by fGraphTop and fGraphHeight. Linear axes are zoomed in value space
        /// and logarithmic axes in pixels.
        /// </summary>
        void Zoom_YAxisY(bool bZoomOut, AxisY axisY, float fCenterY, double dCenterValue, float fGraphTop, float fGraphHeight)
        {
            double dZoomFactor = m_zoomPanOptions.m_dZoomFactor;

            // These are pixel distances from the segment top to the centre and from the centre to
            // the segment bottom. Screen Y grows downward.
            double dAboveCenter = fCenterY - fGraphTop;
            double dBelowCenter = fGraphTop + fGraphHeight - fCenterY;

            // linear scale
            if (axisY.m_scaleType == AxisScaleType.Linear)
            {
                // Example: range 0 to 100, top 0, height 400, centre y 100 (value 75) and factor
                // 0.5. The new range is 50, so min = 75 - 50*300/400 = 37.5 and max = 75 +
                // 50*100/400 = 87.5.
                double dRange = axisY.m_dMaximum - axisY.m_dMinimum;
                double dNewRange = bZoomOut ? 1 / dZoomFactor * dRange : dZoomFactor * dRange;

                // On an unreversed axis values grow upward, so the part below the centre sets the
                // new minimum. A reversed axis swaps the two distances.
                if (axisY.m_bReversed == false)
                {
                    axisY.SetRange(dCenterValue - dNewRange * dBelowCenter / fGraphHeight,
                        dCenterValue + dNewRange * dAboveCenter / fGraphHeight);
                }
                else
                {
                    axisY.SetRange(dCenterValue - dNewRange * dAboveCenter / fGraphHeight,
                        dCenterValue + dNewRange * dBelowCenter / fGraphHeight);
                }
                // The linear case is done, so the logarithmic code below runs only for other scale
                // types.
                return;
            }

            // logarithmic scale
            double dZoomFoctor1Mod = bZoomOut ? 1 / dZoomFactor : dZoomFactor;
            // The distances above and below the centre are scaled by the factor, or by its
            // reciprocal when zooming out, and the resulting screen positions are converted back
            // to values.
            double dAboveRange = dZoomFoctor1Mod * dAboveCenter;
            double dBelowRange = dZoomFoctor1Mod * dBelowCenter;

            double dYTopNew = axisY.YCoordToValue2((float)(fCenterY - dAboveRange), fGraphTop, fGraphHeight);
            double dYBottomNew = axisY.YCoordToValue2((float)(fCenterY + dBelowRange), fGraphTop, fGraphHeight);

            // On an unreversed axis the bottom pixel holds the smaller value, so dYBottomNew
            // becomes the minimum.
            if (axisY.m_bReversed == false)
            {
                axisY.SetRange(dYBottomNew, dYTopNew);
            }
            else
            {
                axisY.SetRange(dYTopNew, dYBottomNew);
            }
        }

        /// <summary>
        /// Function returns true if mouse event resulted into changed map item
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool DetermineMouseOverMapItem(System.Windows.Input.MouseEventArgs e)
        {
            // Without a surface or a map the stored mouse-over item is left as it is and false is
            // returned.
            if (m_rdSurface == null || m_map == null)
            {
                return false;
            }
            // The previous item is kept so that the end of the method can tell whether the hover
            // target changed.
            MapItem currentMouseOverMapEntity = m_map.m_mouseOverMapEntity;

            // The stored item is cleared before testing, so it stays null unless a hit sets it
            // again.
            m_map.m_mouseOverMapEntity = null;

            int iMouseX = m_rdSurface.MouseX;
            // Mouse coordinates are checked against the plot area inside the margins. Outside it,
            // or with map mouse interaction off, false is returned with the item already cleared
            // and the tooltip unchanged.
            int iMouseY = m_rdSurface.MouseY;

            //clip to the chart boarders
            if (m_map.m_bMouseInteraction == false || (iMouseX < m_iMarginLeft
                || iMouseX > m_rdSurface.RealWidth - m_iMarginRight
                || iMouseY < m_iMarginTop
                || iMouseY > this.m_rdSurface.RealHeight - m_iMarginBottom))
            {
                return false;
            }

            // Hit testing runs only for map types other than SingleMap and only when FDC is not
            // null.
            if (m_map.m_mapType != Map.MapType.SingleMap && FDC != null)
            {
                // Hit tests use float coordinates, so the integer mouse position is converted once
                // here.
                float x = iMouseX;
                float y = iMouseY;

                //Loop all map layers
                for (int i = 0; i < FDC.Length; i++)
                {
                    // Index i also addresses GDC and m_map.m_displayLayers, so those must have at
                    // least FDC.Length entries. Layers are tested from index 0 upward, and the
                    // first hit ends the search.
                    if ((FDC[i] != null || GDC[i] != null))
                    {
                        //just lines are in layer
                        if (GDC[i] != null)
                        {
                            // Each GDC entry is tested point by point with IsMouseOverDrawData.
                            // Null entries and entries without m_points are skipped.
                            var copyDoChanged = GDC[i];
                            int iCopyDrawOrdered1Length = copyDoChanged.Length;

                            for (int j = 0; j < iCopyDrawOrdered1Length; j++)
                            {
                                var line = copyDoChanged[j];
                                if (line == null)
                                {
                                    continue;
                                }

                                if (line.m_points != null)
                                {
                                    for (int k = 0; k < line.m_points.Length; k++)
                                    {
                                        // The first matching line becomes the hovered item, but
                                        // only when its layer has a display layer at that index.
                                        // Otherwise the search continues.
                                        if (m_rdSurface.m_rd.IsMouseOverDrawData(line.m_points[k], x, y) == true)
                                        {
                                            //mouse over a map entity
                                            if (m_map.m_displayLayers[i] != null)
                                            {
                                                m_map.m_mouseOverMapEntity = line;
                                                m_map.m_iMouseOverMapItemLayer = i;
                                                // The layer index is stored both in the field and in
                                                // the dependency property. SetCurrentValue changes
                                                // the property value without replacing any binding
                                                // on it.
                                                m_map.SetCurrentValue(Map.MouseOverMapItemLayerProperty, i);
                                                m_map.m_mouseOverLayer = m_map.m_displayLayers[i];

                                                bool bAreaFillVisible = false;
                                                bool bAreaLineVisible = false;

                                                // The layer type picks which options decide fill and
                                                // outline visibility. River and Road layers never
                                                // report a fill, and their outline shows unless the
                                                // layer's draw style is Off. Those two types are
                                                // cast to LineLayer and used directly.
                                                switch (m_map.m_mouseOverLayer.m_layerType)
                                                {
                                                    case MapLayer.LayerType.Lake:
                                                        bAreaFillVisible = m_map.m_lakeOptions.m_bFillVisible;
                                                        bAreaLineVisible = m_map.m_lakeOptions.m_bShowLine;
                                                        {
                                                            var lineStyle = m_map.m_lakeOptions.m_lineStyle;
                                                        }
                                                        break;
                                                    case MapLayer.LayerType.Land:
                                                        bAreaFillVisible = m_map.m_landOptions.m_bFillVisible;
                                                        bAreaLineVisible = m_map.m_landOptions.m_bShowLine;
                                                        {
                                                            var lineStyle = m_map.m_landOptions.m_lineStyle;
                                                        }
                                                        break;
                                                    case MapLayer.LayerType.River:
                                                        // The cast is dereferenced without a null check, so
                                                        // a River layer is expected to be a LineLayer.
                                                        bAreaLineVisible = (m_map.m_mouseOverLayer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off;
                                                        {
                                                            var lineStyle = m_map.m_riverOptions.m_lineStyle;
                                                        }
                                                        break;
                                                    case MapLayer.LayerType.Road:
                                                        // The same LineLayer expectation as for rivers
                                                        // applies to Road layers.
                                                        bAreaLineVisible = (m_map.m_mouseOverLayer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off;
                                                        {
                                                            var lineStyle = m_map.m_roadOptions.m_lineStyle;
                                                        }
                                                        break;
                                                    case MapLayer.LayerType.Other:
                                                        bAreaFillVisible = m_map.m_otherOptions.m_bFillVisible;
                                                        bAreaLineVisible = m_map.m_otherOptions.m_bShowLine;
                                                        {
                                                            var lineStyle = m_map.m_otherOptions.m_lineStyle;
                                                        }
                                                        break;
                                                }

                                                // An Individual draw style turns the outline on
                                                // whatever the per-type options say.
                                                if (m_map.m_mouseOverLayer is RegionLayer)
                                                {
                                                    var region = m_map.m_mouseOverLayer as RegionLayer;
                                                    if (region.m_lineDrawStyle == Map.DrawStyle.Individual)
                                                    {
                                                        bAreaLineVisible = true;
                                                    }
                                                }
                                                else if (m_map.m_mouseOverLayer is LineLayer)
                                                {
                                                    var region = m_map.m_mouseOverLayer as LineLayer;
                                                    if (region.m_lineDrawStyle == Map.DrawStyle.Individual)
                                                    {
                                                        bAreaLineVisible = true;
                                                    }
                                                }
                                                // These flags record how the hovered item's layer
                                                // draws fill and outline.
                                                m_map.m_mouseOverLayer_FillVisible = bAreaFillVisible;
                                                m_map.m_mouseOverLayer_LineVisible = bAreaLineVisible;

                                                // On a hit the tooltip is updated and true is
                                                // returned even if the same item was already
                                                // hovered.
                                                MapItemTooltip.Item = line;
                                                return true;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Regions are tested after the lines of the same layer, so a line hit in a
                        // layer wins over a region in it.
                        if (FDC[i] != null)
                        {
                            var copyDoChanged = FDC[i];
                            int iCopyDrawOrdered1Length = copyDoChanged.Length;

                            // sort by areas let's hit test
                            for (int j = 0; j < iCopyDrawOrdered1Length; j++)
                            {
                                // Entries that are not Region instances are skipped.
                                var region = copyDoChanged[j] as Region;
                                if (region != null)
                                {
                                    // First the cheap check against the region's overall draw box.
                                    // Regions without m_bounds are skipped.
                                    if (region.DrawMinX <= x && x <= region.DrawMaxX
                                        && region.DrawMinY <= y && y <= region.DrawMaxY
                                        && region.m_bounds != null)
                                    {
                                        var CurrentBoundsCheck = region.m_bounds;
                                        int iBounds = CurrentBoundsCheck.Length;

                                        // Each bounding rectangle narrows the test further, and
                                        // only inside one of them does the exact
                                        // IsMouseOverDrawData test on m_drawListSurface run.
                                        for (int k = 0; k < iBounds; k++)
                                        {
                                            var boundingRect = CurrentBoundsCheck[k];
                                            if (boundingRect.Left <= x && x <= boundingRect.Right
                                                && boundingRect.Top <= y && y <= boundingRect.Bottom)
                                            {
                                                if (m_rdSurface.m_rd.IsMouseOverDrawData(region.m_drawListSurface, x, y) == true)
                                                {
                                                    //mouse over a map entity
                                                    if (m_map.m_displayLayers[i] != null)
                                                    {
                                                        m_map.m_mouseOverMapEntity = region;
                                                        m_map.m_iMouseOverMapItemLayer = i;
                                                        m_map.SetCurrentValue(Map.MouseOverMapItemLayerProperty, i);
                                                        m_map.m_mouseOverLayer = m_map.m_displayLayers[i];

                                                        bool bAreaFillVisible = false;
                                                        bool bAreaLineVisible = false;

                                                        // Only Lake, Land and Other set flags for regions.
                                                        // Any other layer type keeps both flags false until
                                                        // the draw-style check that follows.
                                                        switch (m_map.m_mouseOverLayer.m_layerType)
                                                        {
                                                            case MapLayer.LayerType.Lake:
                                                                bAreaFillVisible = m_map.m_lakeOptions.m_bFillVisible;
                                                                bAreaLineVisible = m_map.m_lakeOptions.m_bShowLine;
                                                                break;
                                                            case MapLayer.LayerType.Land:
                                                                bAreaFillVisible = m_map.m_landOptions.m_bFillVisible;
                                                                bAreaLineVisible = m_map.m_landOptions.m_bShowLine;
                                                                break;
                                                            case MapLayer.LayerType.Other:
                                                                bAreaFillVisible = m_map.m_otherOptions.m_bFillVisible;
                                                                bAreaLineVisible = m_map.m_otherOptions.m_bShowLine;
                                                                break;
                                                        }

                                                        // As for lines, an Individual draw style forces the
                                                        // outline on.
                                                        if (m_map.m_mouseOverLayer is RegionLayer)
                                                        {
                                                            var r1 = m_map.m_mouseOverLayer as RegionLayer;
                                                            if (r1.m_lineDrawStyle == Map.DrawStyle.Individual)
                                                                bAreaLineVisible = true;
                                                        }
                                                        else if (m_map.m_mouseOverLayer is LineLayer)
                                                        {
                                                            var line = m_map.m_mouseOverLayer as LineLayer;
                                                            if (line.m_lineDrawStyle == Map.DrawStyle.Individual)
                                                                bAreaLineVisible = true;
                                                        }

                                                        m_map.m_mouseOverLayer_FillVisible = bAreaFillVisible;
                                                        m_map.m_mouseOverLayer_LineVisible = bAreaLineVisible;

                                                        // The first region hit sets the tooltip and ends the
                                                        // search with true.
                                                        MapItemTooltip.Item = region;
                                                        return true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            } // end for doChanged.Length
                        } // end if FDC[i] != null
                    }
                } // end for FDC.Length
            } // end if m_map.m_mapType != SingleMap...
            // Without a hit, true is still returned when the hover state changed. For example, if
            // the mouse was over a lake before and is now over nothing, the tooltip item becomes
            // null and the caller sees a change.
            if (currentMouseOverMapEntity != m_map.m_mouseOverMapEntity)
            {
                MapItemTooltip.Item = m_map.m_mouseOverMapEntity;
                return true;
            }
            return false;
        }

        #endregion magic methods

        #region ViewXY - Interactivity things (Zooming, Panning, Mouse Events, Events, etc.)

        #region ZoomPan

        /// <summary>
        /// Returns true in every phase of a zoom or pan, and false only when no zoom or pan is in
        /// progress.
        /// </summary>
        internal override bool CheckPanState()
        {
            return (ZoomPanState != ViewZoomPanState.NoZoomPan);
        }

        /// <summary>
        /// Called when pan the view.
        /// </summary>
        /// <param name="deltaX">Delta X, how much are we panning the axes in x direction (from axis minimum towards maximum)</param>
        /// <param name="deltaY">Delta Y, how much are we panning the axes in y direction (from bottom towards top)</param>
        [Description("Pan the view.")]
        public void Pan(int deltaX, int deltaY)
        {
            // A zero move in both directions returns at once, so no events are raised.
            if (deltaX == 0 && deltaY == 0)
            {
                return;
            }

            // The lists are filled by GetAxesForPanning. They are new for each call, so axes from
            // an earlier pan are not carried over.
            var panXAxes = new List<AxisX>(1);
            var panYAxes = new List<AxisY>(1);

            // No start-position snapshot is taken here, unlike touch panning.
            GetAxesForPanning(panXAxes, panYAxes);

            // PrepareZoomPan runs while the state is BeforePan, and PanAxes runs under
            // DoPanOrZoom.
            ZoomPanState = ViewZoomPanState.BeforePan;
            PrepareZoomPan();

            ZoomPanState = ViewZoomPanState.DoPanOrZoom;
            // In the code shown, PanAxes writes only the proposed GraphNewMin/GraphNewMax values.
            // The ranges are committed later.
            PanAxes(deltaX, deltaY, panXAxes, panYAxes, false);

            //fire "before" event
            RaiseZoomPanEvent();

            // RaiseZoomPanEvent sets WCC from the handler's Cancel flag. Only when it stays false
            // are the proposed ranges committed and the after-event raised with the new current
            // ranges.
            if (WCC == false)
            {
                TakeOverNewMinMaxValue(
                    new List<AxisX>(panXAxes),
                    new List<AxisY>(panYAxes));

                // AfterPan is set before the after-event so that handlers see that state.
                ZoomPanState = ViewZoomPanState.AfterPan;
                //fire event panned:
                RaiseZoomPanEvent2();
            }

            // The state returns to NoZoomPan whether or not the pan was cancelled.
            ZoomPanState = ViewZoomPanState.NoZoomPan;
        }

        /// <summary>
        /// Called when pan the view by touch.
        /// </summary>
        /// <param name="touchStartX">Touch start X, in pixels</param>
        /// <param name="touchStartY">Touch start Y, in pixels</param>
        /// <param name="touchDeltaX">How much are we panning the axes in x direction</param>
        /// <param name="touchDeltaY">How much are we panning the axes in y direction</param>
        [Description("Pan the view by touch.")]
        internal void PanByTouch(int touchStartX, int touchStartY, int touchDeltaX, int touchDeltaY, bool bIncrementalPan,
            List<AxisX> xAxes, List<AxisY> yAxes)
        {
            // A zero touch move returns without events.
            if (touchDeltaX == 0 && touchDeltaY == 0)
            {
                return;
            }
            // The touch start is divided by PixelScale before the graph-area test. For example,
            // with a scale of 2, a touch at (400, 300) is tested as (200, 150), with the results
            // truncated to int.
            if (IsMouseOverGraphArea((int)(touchStartX / m_rdSurface.PixelScale), (int)(touchStartY / m_rdSurface.PixelScale)) == false)
            {
                return;
            }

            // Unlike Pan, no PrepareZoomPan call is made, and the axes come from the caller.
            ZoomPanState = ViewZoomPanState.BeforePan;

            ZoomPanState = ViewZoomPanState.DoPanOrZoom;
            // bTouchPan is true, so linear X axes use the surface's touch positions instead of the
            // mouse position.
            PanAxes(touchDeltaX, touchDeltaY, xAxes, yAxes, true);

            RaiseZoomPanEvent();

            // Commit and after-event follow the same rule as in Pan: they run only if the
            // before-event was not cancelled.
            if (WCC == false)
            {
                TakeOverNewMinMaxValue(
                    new List<AxisX>(xAxes),
                    new List<AxisY>(yAxes));

                ZoomPanState = ViewZoomPanState.AfterPan;
                //fire event panned:
                RaiseZoomPanEvent2();
            }

            // The state is always reset, whether the pan was cancelled or not.
            ZoomPanState = ViewZoomPanState.NoZoomPan;
        }

        /// <summary>
        /// Fills the two lists with the axes a pan may move. With bSetPixelStartPos it also records
        /// each axis's current minimum and maximum in BeginPx/EndPx, together with the touch start,
        /// as a baseline for later pan steps.
        /// </summary>
        internal void GetAxesForPanning(List<AxisX> out_PanXAxes, List<AxisY> out_PanYAxes, bool bSetPixelStartPos = false, int iTouchStartX = 0, int iTouchStartY = 0)
        {
            // The default pixel position is set from the touch start before any axis snapshot is
            // taken.
            if (bSetPixelStartPos)
            {
                //we want to get axis state before zoom/pan (for touch panning)
                SetDefaultPixelPosition(iTouchStartX, iTouchStartY, bSetPixelStartPos);
            }

            // check if arranged axes are in use
            if (NDC != null || ODC != null)
            {
                // When ODC or NDC is not null, only those are returned, ODC as the X axis and NDC
                // as the Y axis. The per-axis lists and the m_bPanningEnabled check are skipped,
                // and GraphNewMin/GraphNewMax are not reset on this path.
                if (ODC != null)
                {
                    if (bSetPixelStartPos)
                    {
                        var xBaseAxis = ODC;

                        // BeginPx and EndPx hold axis values here, not pixels. They are the range
                        // at the start of the touch.
                        xBaseAxis.BeginPx = xBaseAxis.m_dMinimum;
                        xBaseAxis.EndPx = xBaseAxis.m_dMaximum;
                        xBaseAxis.TouchStartX = iTouchStartX;
                        xBaseAxis.TouchStartY = iTouchStartY;
                    }

                    out_PanXAxes.Add(ODC);
                }

                if (NDC != null)
                {
                    if (bSetPixelStartPos)
                    {
                        var yBaseAxis = NDC;

                        yBaseAxis.BeginPx = yBaseAxis.m_dMinimum;
                        yBaseAxis.EndPx = yBaseAxis.m_dMaximum;

                        yBaseAxis.TouchStartX = iTouchStartX;
                        yBaseAxis.TouchStartY = iTouchStartY;
                    }

                    out_PanYAxes.Add(NDC);
                }

                // The ordinary axis lists are not looked at once ODC or NDC is used.
                return;
            }

            if (bSetPixelStartPos)
            {
                // A null axis list counts as empty.
                int iXAxes = (this.m_listXAxes != null) ? this.m_listXAxes.Count : 0;

                for (int i = 0; i < iXAxes; i++)
                {
                    AxisX xBaseAxis = this.m_listXAxes[i];

                    // Every axis gets its snapshot and a proposal equal to its current range, even
                    // if panning is disabled on it. Only axes with panning enabled are added to
                    // the list.
                    xBaseAxis.BeginPx = xBaseAxis.m_dMinimum;
                    xBaseAxis.EndPx = xBaseAxis.m_dMaximum;
                    xBaseAxis.GraphNewMin = xBaseAxis.m_dMinimum;
                    xBaseAxis.GraphNewMax = xBaseAxis.m_dMaximum;
                    xBaseAxis.TouchStartX = iTouchStartX;
                    xBaseAxis.TouchStartY = iTouchStartY;

                    if (xBaseAxis.m_bPanningEnabled == true)
                    {
                        // possible axes to pan
                        out_PanXAxes.Add(xBaseAxis);
                    }
                }
                // Y axes get the same snapshot and filtering as X axes.
                int iYAxes = (this.m_listYAxes != null) ? this.m_listYAxes.Count : 0;
                for (int i = 0; i < iYAxes; i++)
                {
                    AxisY yBaseAxis = this.m_listYAxes[i];

                    yBaseAxis.BeginPx = yBaseAxis.m_dMinimum;
                    yBaseAxis.EndPx = yBaseAxis.m_dMaximum;
                    yBaseAxis.GraphNewMin = yBaseAxis.m_dMinimum;
                    yBaseAxis.GraphNewMax = yBaseAxis.m_dMaximum;
                    yBaseAxis.TouchStartX = iTouchStartX;
                    yBaseAxis.TouchStartY = iTouchStartY;

                    if (yBaseAxis.m_bPanningEnabled == true)
                    {
                        // possible axes to pan
                        out_PanYAxes.Add(yBaseAxis);
                    }
                }
            }
            else
            {
                // Without a snapshot the lists only collect panning-enabled axes, and
                // BeginPx/EndPx keep their earlier values.
                int iXAxes1 = (this.m_listXAxes != null) ? this.m_listXAxes.Count : 0;
                for (int i = 0; i < iXAxes1; i++)
                {
                    AxisX xBaseAxis = this.m_listXAxes[i];
                    if (xBaseAxis.m_bPanningEnabled == true)
                    {
                        // possible axes to pan
                        out_PanXAxes.Add(xBaseAxis);
                    }
                }
                int iYAxes1 = (this.m_listYAxes != null) ? this.m_listYAxes.Count : 0;
                for (int i = 0; i < iYAxes1; i++)
                {
                    AxisY yBaseAxis = this.m_listYAxes[i];
                    if (yBaseAxis.m_bPanningEnabled == true)
                    {
                        // possible axes to pan
                        out_PanYAxes.Add(yBaseAxis);
                    }
                }
            }
        }

        /// <summary>
        /// Works out the proposed range of each listed axis for a pixel move, stores it in
        /// GraphNewMin/GraphNewMax, and leaves m_dMinimum/m_dMaximum as they are in the code shown.
        /// Returns at once without a surface.
        /// </summary>
        [Description("Pan the view.")]
        internal void PanAxes(int deltaX, int deltaY, List<AxisX> xAxes, List<AxisY> yAxes, bool bTouchPan = false)
        {
            if (m_rdSurface == null)
                return;

            lock (m_rdSurface.SyncRoot)
            {
                // Painting is held off for the calculation. The matching decrement at the end runs
                // under the same lock.
                m_rdSurface.PaintSuspendCount++;
            }

            // The pan direction option decides which deltas are applied. If horizontal panning is
            // off and deltaX is not zero, neither X branch runs and the X proposals keep their
            // previous values.
            bool bXDirAxis = (m_zoomPanOptions.m_panDirection == PanDirection.Both ||
                m_zoomPanOptions.m_panDirection == PanDirection.Horizontal);
            bool bYDirAxis = (m_zoomPanOptions.m_panDirection == PanDirection.Both ||
                m_zoomPanOptions.m_panDirection == PanDirection.Vertical);

            if (bXDirAxis && deltaX != 0)
            {
                int iXAxesCountPan = xAxes.Count;

                for (int i = 0; i < iXAxesCountPan; i++)
                {
                    var XAxis = xAxes[i];
                    // Disabled axes are skipped again here, because the ODC/NDC path adds axes
                    // without checking.
                    if (XAxis.m_bPanningEnabled == false)
                        continue;

                    // The log-clamp flag is reset for each pan step.
                    XAxis.LogEmptyInPan = false;

                    // Copies of the range are passed by ref so that DetermineAxisMinMaxOnPanning
                    // can change them without touching the axis fields.
                    var m_dMinimum_copy = XAxis.m_dMinimum;
                    var m_dMaximum_copy = XAxis.m_dMaximum;

                    var dRange = m_dMaximum_copy - m_dMinimum_copy;

                    //linear limit
                    if (XAxis.m_scaleType == AxisScaleType.Linear)
                    {
                        // Touch panning passes the surface's touch pan position and its touch
                        // start position for both coordinate arguments. The updated pan position
                        // is written back to the surface afterwards.
                        if (bTouchPan == true)
                        {
                            int dPanIN = (int)this.m_rdSurface.TouchPanPosition;

                            XAxis.DetermineAxisMinMaxOnPanning(this, deltaX,
                                ref dPanIN,
                                (int)this.m_rdSurface.TouchStartPosition,
                                (int)this.m_rdSurface.TouchStartPosition,
                                ref m_dMinimum_copy, ref m_dMaximum_copy, dRange);

                            this.m_rdSurface.TouchPanPosition = dPanIN;
                        }
                        else
                        {
                            // Mouse panning uses PanPosition and the current mouse coordinates in
                            // the same way.
                            int iPanPosition = this.m_rdSurface.PanPosition;

                            XAxis.DetermineAxisMinMaxOnPanning(this, deltaX,
                                ref iPanPosition,
                                this.m_rdSurface.MouseX,
                                this.m_rdSurface.MouseY,
                                ref m_dMinimum_copy,
                                ref m_dMaximum_copy, dRange);

                            this.m_rdSurface.PanPosition = iPanPosition;
                        }
                        // The linear result becomes the proposal and is committed only if the pan
                        // is not cancelled.
                        XAxis.GraphNewMin = m_dMinimum_copy;
                        XAxis.GraphNewMax = m_dMaximum_copy;
                    }
                    //LOG
                    else
                    {
                        // For a log axis the baseline values BeginPx and EndPx are turned into
                        // pixels, moved by deltaX and turned back into values, so the pixel width
                        // of the range stays the same.
                        var xAxisAt = XAxis.ValueToCoord(XAxis.BeginPx, true);
                        var xAxisAt2 = XAxis.ValueToCoord(XAxis.EndPx, true);

                        m_dMinimum_copy = 0;
                        m_dMaximum_copy = 0;

                        XAxis.CoordToValue((int)xAxisAt + deltaX, out m_dMinimum_copy, false, true);
                        XAxis.CoordToValue((int)xAxisAt2 + deltaX, out m_dMaximum_copy, false, true);

                        // If either end overflows to infinity, the last finite delta kept in
                        // TimeDelta is used again. If that also overflows, the previous proposal
                        // is kept.
                        if (double.IsInfinity(m_dMaximum_copy) || double.IsInfinity(m_dMinimum_copy))
                        {
                            //use the last valid pan delta
                            XAxis.CoordToValue((int)xAxisAt + XAxis.TimeDelta, out m_dMinimum_copy, false, true);
                            XAxis.CoordToValue((int)xAxisAt2 + XAxis.TimeDelta, out m_dMaximum_copy, false, true);

                            if (double.IsInfinity(m_dMinimum_copy) || double.IsInfinity(m_dMaximum_copy))
                            {
                                m_dMinimum_copy = XAxis.GraphNewMin;
                                m_dMaximum_copy = XAxis.GraphNewMax;
                            }
                        }
                        else
                        {
                            // TimeDelta keeps the most recent delta that gave finite values.
                            XAxis.TimeDelta = deltaX;
                        }

                        //limit the log axis value so that it won't go below 0 for non-positive data
                        if (m_dMinimum_copy < XAxis.m_dZeroLogClamp)
                        {
                            // The minimum is clamped, and the maximum is recomputed as the value
                            // one plot width to the right of it, so the visible pixel span is
                            // kept.
                            m_dMinimum_copy = XAxis.m_dZeroLogClamp;
                            var start = XAxis.ValueToCoord(m_dMinimum_copy, true);

                            //clamp the zoomed axis min value
                            int iChartWidth = this.m_rdSurface.RealWidth - this.m_iMarginRight - this.m_iMarginLeft;
                            XAxis.CoordToValue((int)(start + iChartWidth), out m_dMaximum_copy, false, true);

                            //cancel the pan in the direction
                            if (XAxis.m_dMinimum <= XAxis.m_dZeroLogClamp)
                            {
                                // If the committed minimum is already at or below the clamp,
                                // LogEmptyInPan is set. For X axes the clamped proposal is still
                                // stored below.
                                XAxis.LogEmptyInPan = true;
                            }
                        }

                        XAxis.GraphNewMin = m_dMinimum_copy;
                        XAxis.GraphNewMax = m_dMaximum_copy;
                    }

                } // end for
            }
            else if (deltaX == 0)
            {
                // A zero deltaX resets every listed X axis's proposal to its current range, so the
                // events and the commit see no change for X.
                foreach (var xAxis in xAxes)
                {
                    xAxis.GraphNewMin = xAxis.m_dMinimum;
                    xAxis.GraphNewMax = xAxis.m_dMaximum;
                }
            }

            if (bYDirAxis && deltaY != 0)
            {
                // A null Y list is treated as empty here, unlike the X list.
                var yAxesCount = (yAxes == null) ? 0 : yAxes.Count;
                for (int i = 0; i < yAxesCount; i++)
                {
                    AxisY yAxis = yAxes[i];
                    if (yAxis.m_bPanningEnabled == false)
                        continue;

                    // PanOffset and the log-clamp flag are reset before each Y step.
                    yAxis.PanOffset = 0f;
                    yAxis.LogEmptyInPan = false;

                    if (yAxis.m_scaleType == AxisScaleType.Linear)
                    {
                        // NormalizeRange2 gives the value offset for deltaY. It is added to the
                        // baseline BeginPx, and the maximum is that plus the current span, so a
                        // linear Y pan keeps the range width.
                        var axesChart = NormalizeRange2(yAxis, 0, deltaY, -1, -1d);

                        double dRange = yAxis.BeginPx;

                        var graphNewMinY = dRange + axesChart;
                        var graphNewMaxY = dRange + axesChart + (yAxis.m_dMaximum - yAxis.m_dMinimum);

                        yAxis.GraphNewMin = graphNewMinY;
                        yAxis.GraphNewMax = graphNewMaxY;
                    }
                    else
                    {
                        // A log Y axis works in the pixels of its own graph segment. The segment
                        // top and height come from GetGraphSegmentTopAndHeight.
                        float rGraphTop;
                        float rGraphHeight;
                        yAxis.GetGraphSegmentTopAndHeight(out rGraphTop, out rGraphHeight);
                        var yAxisAt = yAxis.ValueToYCoord(yAxis.BeginPx, rGraphTop, rGraphHeight);
                        var yAxisAt2 = yAxis.ValueToYCoord(yAxis.EndPx, rGraphTop, rGraphHeight);

                        // Screen Y grows downward, so deltaY is subtracted here, while the X
                        // branch adds deltaX.
                        double dYMinPan = yAxis.YCoordToValue2(yAxisAt - deltaY, rGraphTop, rGraphHeight);
                        double dYMaxPan = yAxis.YCoordToValue2(yAxisAt2 - deltaY, rGraphTop, rGraphHeight);

                        if (double.IsInfinity(dYMaxPan) || double.IsInfinity(dYMinPan))
                        {
                            //use the last valid pan delta
                            dYMinPan = yAxis.YCoordToValue2((float)(int)yAxisAt - (float)yAxis.TimeDelta, rGraphTop, rGraphHeight);
                            // The baseline coordinates are truncated to whole pixels before the
                            // stored TimeDelta is subtracted. Unlike X, the result is used even if
                            // it is still infinite.
                            dYMaxPan = yAxis.YCoordToValue2((float)(int)yAxisAt2 - (float)yAxis.TimeDelta, rGraphTop, rGraphHeight);
                        }
                        else
                        {
                            // TimeDelta keeps the last Y delta that gave finite values.
                            yAxis.TimeDelta = deltaY;
                        }

                        //limit the log axis value so that it won't go below 0 for non-positive data
                        if (dYMinPan < yAxis.m_dZeroLogClamp)
                        {
                            // The minimum is clamped, and the maximum is the value one plot height
                            // above it, or below it on a reversed axis.
                            dYMinPan = yAxis.m_dZeroLogClamp;
                            float fStart = yAxis.YValueToCoord(dYMinPan);

                            //clamp the zoomed axis min value
                            int iChartHeight = this.m_rdSurface.RealHeight - m_iMarginBottom - this.m_iMarginTop;

                            if (yAxis.m_bReversed)
                            {
                                dYMaxPan = yAxis.YCoordToValue2(fStart + iChartHeight, rGraphTop, rGraphHeight);
                            }
                            else
                            {
                                dYMaxPan = yAxis.YCoordToValue2(fStart - iChartHeight, rGraphTop, rGraphHeight);
                            }

                            //cancel the pan in the direction
                            if (yAxis.m_dMinimum <= yAxis.m_dZeroLogClamp)
                                yAxis.LogEmptyInPan = true;
                        }

                        // When the clamp cancelled the step, the Y proposal keeps its earlier
                        // value instead of the clamped one.
                        if (yAxis.LogEmptyInPan == false)
                        {
                            yAxis.GraphNewMin = dYMinPan;
                            yAxis.GraphNewMax = dYMaxPan;
                        }
                    }

                }
            }
            else if (deltaY == 0)
            {
                // A zero deltaY resets the Y proposals to the current ranges.
                if (yAxes != null)
                {
                    foreach (var yAxis in yAxes)
                    {
                        yAxis.GraphNewMin = yAxis.m_dMinimum;
                        yAxis.GraphNewMax = yAxis.m_dMaximum;
                    }
                }
            }

            // Arranged axes are recalculated after all proposals are in place.
            CalculateArrangedAxes(false);

            if (m_autoLabelLocator != null)
            {
                // The automatic label positions are recomputed with
                // m_bUseSeriesTitleLocationsFromForm turned off for that call only, and the
                // original setting is restored afterwards.
                var bOriginalState = m_autoLabelLocator.m_bUseSeriesTitleLocationsFromForm;
                m_autoLabelLocator.m_bUseSeriesTitleLocationsFromForm = false;
                m_autoLabelLocator.CalculateAutoLabelLocators();
                m_autoLabelLocator.m_bUseSeriesTitleLocationsFromForm = bOriginalState;
            }

            lock (m_rdSurface.SyncRoot)
            {
                // This ends the painting hold taken at the start of the method.
                m_rdSurface.PaintSuspendCount--;
            }
        }

        /// <summary>
        /// Builds old and new range pairs for every panning-enabled axis in m_listXAxes and
        /// m_listYAxes, then calls the MBC handler with BeforePanningXYEventArgs. The handler's
        /// Cancel value ends up in WCC.
        /// </summary>
        private void RaiseZoomPanEvent()
        {
            // The counts come from the view's own axis lists, not from the lists passed to
            // PanAxes.
            int iXAxesCount = (m_listXAxes == null) ? 0 : m_listXAxes.Count;
            int iYAxesCount = (m_listYAxes == null) ? 0 : m_listYAxes.Count;

            List<RangeChangeInfo> xRangeChangeInfo = new List<RangeChangeInfo>(iXAxesCount);
            List<RangeChangeInfo> yRangeChangeInfo = new List<RangeChangeInfo>(iYAxesCount);

            for (int i = 0; i < iXAxesCount; i++)
            {
                AxisX baseAxis = m_listXAxes[i];
                if (baseAxis.m_bPanningEnabled == true)
                {
                    var rangeChangeInfo = new RangeChangeInfo();
                    rangeChangeInfo.Axis = baseAxis;
                    // The old range is the committed one and the new range is the proposal from
                    // PanAxes.
                    rangeChangeInfo.OldMin = baseAxis.m_dMinimum;
                    rangeChangeInfo.OldMax = baseAxis.m_dMaximum;
                    rangeChangeInfo.NewMin = baseAxis.GraphNewMin;
                    rangeChangeInfo.NewMax = baseAxis.GraphNewMax;
                    xRangeChangeInfo.Add(rangeChangeInfo);
                }
            }
            for (int i = 0; i < iYAxesCount; i++)
            {
                AxisY baseAxis = m_listYAxes[i];
                if (baseAxis.m_bPanningEnabled == true)
                {
                    var rangeChangeInfo = new RangeChangeInfo();
                    rangeChangeInfo.Axis = baseAxis;
                    rangeChangeInfo.OldMin = baseAxis.m_dMinimum;
                    rangeChangeInfo.OldMax = baseAxis.m_dMaximum;
                    rangeChangeInfo.NewMin = baseAxis.GraphNewMin;
                    rangeChangeInfo.NewMax = baseAxis.GraphNewMax;
                    yRangeChangeInfo.Add(rangeChangeInfo);
                }
            }

            // WCC is cleared first, so with no handler attached the pan is never cancelled.
            WCC = false;

            //raise BeforePanning event
            if (MBC != null)
            {
                // The handler gets the current WCC value as its starting Cancel flag, and whatever
                // it leaves there decides the commit.
                var args = new BeforePanningXYEventArgs();
                args.Cancel = WCC;
                args.XRanges = xRangeChangeInfo;
                args.YRanges = yRangeChangeInfo;
                MBC(this, args);
                WCC = args.Cancel;
            }
        }

        /// <summary>
        /// Raised after the commit. It reports the current ranges of panning-enabled axes through
        /// NBC, and does nothing when NBC is null.
        /// </summary>
        private void RaiseZoomPanEvent2()
        {
            if (NBC != null)
            {
                int iXAxesCount = (m_listXAxes == null) ? 0 : m_listXAxes.Count;
                int iYAxesCount = (m_listYAxes == null) ? 0 : m_listYAxes.Count;

                List<RangeInfo> xRangeInfo = new List<RangeInfo>(iXAxesCount);
                List<RangeInfo> yRangeInfo = new List<RangeInfo>(iYAxesCount);

                for (int i = 0; i < iXAxesCount; i++)
                {
                    AxisX baseAxis = m_listXAxes[i];
                    if (baseAxis.m_bPanningEnabled == true)
                    {
                        var rangeInfo = new RangeInfo();
                        rangeInfo.Axis = baseAxis;
                        // By now m_dMinimum/m_dMaximum hold the committed values, so
                        // CurrentMin/CurrentMax are the panned range.
                        rangeInfo.CurrentMin = baseAxis.m_dMinimum;
                        rangeInfo.CurrentMax = baseAxis.m_dMaximum;
                        xRangeInfo.Add(rangeInfo);
                    }
                }
                for (int i = 0; i < iYAxesCount; i++)
                {
                    AxisY baseAxis = m_listYAxes[i];
                    if (baseAxis.m_bPanningEnabled == true)
                    {
                        var rangeInfo = new RangeInfo();
                        rangeInfo.Axis = baseAxis;
                        rangeInfo.CurrentMin = baseAxis.m_dMinimum;
                        rangeInfo.CurrentMax = baseAxis.m_dMaximum;
                        yRangeInfo.Add(rangeInfo);
                    }
                }

                var args = new PannedXYEventArgs();
                args.XRanges = xRangeInfo;
                args.YRanges = yRangeInfo;
                NBC(this, args);
            }
        }

        /// <summary>
        /// Zoom while painting is suspended.
        /// </summary>
        /// <param name="startX">Start of zoom rectangle, in pixels</param>
        /// <param name="startY">Start of zoom rectangle, in pixels</param>
        /// <param name="stopX">End of zoom rectangle, in pixels</param>
        /// <param name="stopY">End of zoom rectangle, in pixels</param>
        internal void ZoomByTouch(int startX, int startY, int stopX, int stopY, bool bUnzoom, bool autoAnimate,
            bool raiseBefore, bool raiseAfter)
        {
            // Painting is held off under the surface lock for the duration of Zoom2, and the count
            // is lowered again afterwards.
            lock (m_rdSurface.SyncRoot)
            {
                m_rdSurface.PaintSuspendCount++;//status tells to avoid paint events
            }

            Zoom2(startX, startY, stopX, stopY, bUnzoom, autoAnimate, raiseBefore, raiseAfter);

            lock (m_rdSurface.SyncRoot)
            {
                m_rdSurface.PaintSuspendCount--;//status done
            }
        }

        /// <summary>
        /// Zoom chart by rectangle. Similar function as in mouse interactivity.
        /// </summary>
        /// <param name="startX">Left position of zoom rectangle, in pixels</param>
        /// <param name="startY">Top of zoom rectangle, in pixels.</param>
        /// <param name="stopX">Right of zoom rectangle, in pixels.</param>
        /// <param name="stopY">Bottom of zoom rectangle, in pixels.</param>
        [Description("Zoom the chart in or out. The input parameters in screen coordinates (pixels).")]
        public void Zoom(int startX, int startY, int stopX, int stopY)
        {
            // The public rectangle zoom passes false for unzoom, animation and both event flags.
            Zoom2(startX, startY, stopX, stopY, false, false, false, false);
        }

        /// <summary>
        /// Clear zoom stack. This will clear all the zoom data stored in to zoom stack.
        /// </summary>
        [Description("Clear zoom stack.")]
        public void ClearZoomStack()
        {
            // If YCC is null there is nothing to clear and the call has no effect.
            if (YCC != null)
                YCC.Clear();
        }

        #endregion

        #endregion // end ViewXY - Interactivity things (Zooming, Panning, Mouse Events, Events, etc.))
    }
}
