/*
 * Draws the 2D map of a ViewXY chart: the outline, fill triangles and name label of each map
 * region, plus the mouse-over highlight. The per-region `_RenderMapRegions` builds `DrawData`
 * vertex buffers and caches them on the `Region`. On later calls where nothing forces a rebuild,
 * it only pans those cached buffers by the map's last drag offset. The parameterless overload
 * checks the view, device, axes and map, then renders every layer either into an offscreen texture
 * that is reused (combined) or straight to the device (separately). The `bool` overload splits the
 * layers at `m_iRenderIntensitySeriesBeforeLayerIndex` so line series are drawn between the two
 * groups, clipping sweeping X axes into two parts.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Maps;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.SeriesXY;
using System.ComponentModel.Composition;
using Arction.Wpf.Charting.Views;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Views.View3D;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        #region Maps

        /// <summary>
        /// Called to render the outline, area and label of one map region.
        /// </summary>
        /// <param name="prmiMapLayerIndex">Index of map layer.</param>
        /// <param name="map">Map.</param>
        /// <param name="prmAxisY">Y axis.</param>
        /// <param name="prmfZoomX">X zoom.</param>
        /// <param name="prmfZoomY">Y zoom.</param>
        /// <param name="prmdMinX">Left view edge.</param>
        /// <param name="prmdMaxX">Right view edge.</param>
        /// <param name="prmdMinY">Bottom view edge.</param>
        /// <param name="prmdMaxY">Top view edge.</param>
        /// <param name="listRegions">Regions to be drawn.</param>
        /// <param name="bIncreaseSize">Whether label sizes must be measured again.</param>
        /// <param name="region">Region.</param>
        private void _RenderMapRegions(int prmiMapLayerIndex,
            Map map, AxisY prmAxisY, float prmfZoomX,
            float prmfZoomY,
            double prmdMinX, double prmdMaxX, double prmdMinY, double prmdMaxY,
            List<Region> listRegions, ref bool bIncreaseSize, Region region)
        {
            // Collects the outline line buffers built in this call; they become
            // `region.drawdataF1` below. The capacity of 200 only sizes the list up front and is
            // not a limit.
            List<DrawData> listDrawData = new List<DrawData>(200);
            // Bounds start at the opposite extremes so the first pixel coordinate compared always
            // replaces them.
            float fXmin = float.MaxValue;
            float fYmin = float.MaxValue;

            float fXmax = float.MinValue;
            float fYmax = float.MinValue;

            // The layer is looked up by `prmiMapLayerIndex`, so the index must be valid for
            // `map.m_MapLayers`. The X axis comes from the map, while the Y axis is the caller's
            // `prmAxisY`.
            MapLayer maplayer = map.m_MapLayers[prmiMapLayerIndex];
            AxisX prmAxisX = map.m_axisX;

            #region show text

            // The aspect ratio stays `Off` unless both the zoom-pan map and the owner view's
            // zoom-pan options exist; only then is the configured value read.
            ViewAspectRatio enumAspectRatio = ViewAspectRatio.Off;

            if (map.m_zoompanMap != null &&
                map.m_ownerView.m_zoomPanOptions != null)
            {
                enumAspectRatio = map.m_ownerView.m_zoomPanOptions.m_aspectRatio.m_aspectRatio;
            }

            // Cached buffers are thrown away and rebuilt when any of these holds: a Mosaic or Bull
            // view style, a resize in progress, GDI rendering (configured or triggered), a region
            // that was partly outside the view last time, no outline cache yet, auto-latitude
            // aspect ratio, or a dirty map. Otherwise the cached pixels stay valid and are only
            // panned.
            bool bRecalculateGfx = m_viewXY.m_viewStyle == ViewStyle.Mosaic
                || m_viewXY.m_viewStyle == ViewStyle.Bull
                || m_viewXY.m_bResizing
                || m_renderOptions.m_renderOptionsViewXY.m_bGDIRendering
                || m_bTriggerGDIRender
                || region.m_bOutside
                || region.drawdataF1 == null
                || enumAspectRatio == ViewAspectRatio.AutoLatitude
                || map.m_isDirty;


            bool bAnyRegionVisible = false;

            if (bRecalculateGfx)
            {
                // Each buffer is disposed before its reference is cleared, so its resources are
                // released and not just dropped. Clearing also makes the `drawdataF == null` test
                // further down force the fill rebuild.
                DrawData.Dispose(region.drawdataF);
                DrawData.Dispose(region.drawdataCombined);
                DrawData.Dispose(region.drawdataF1);

                region.drawdataF = null;
                region.drawdataCombined = null;
                region.drawdataF1 = null;
                region.MapRegionLatestRectanglesWithArea = null;
            }

            #endregion show text

            #region Load area fill styles

            // These defaults only matter for layer types that take no label style; in those cases
            // `bShowRegionLabel` ends up false and they are never used.
            SharedFont customFont = null;
            ColorRD foreColor = ColorRD.Black;
            double angle = 0;
            MapItemTitle regionLabel = null;
            bool bShowRegionLabel = true;
            // Lake, Land, and Other layers that are a `RegionLayer` each read font, colour, angle
            // and visibility from their own `m_itemNameTextStyle`. For Other layers, only a
            // `RegionLayer` qualifies.
            if (maplayer.m_layerType == MapLayer.LayerType.Lake)
            {
                regionLabel = map.m_lakeOptions.m_itemNameTextStyle;
                bShowRegionLabel = regionLabel.m_bVisible;

                customFont = regionLabel.m_font;
                foreColor = regionLabel.m_color;
                angle = regionLabel.m_dAngle;

            }
            else if (maplayer.m_layerType == MapLayer.LayerType.Land)
            {
                regionLabel = map.m_landOptions.m_itemNameTextStyle;
                bShowRegionLabel = regionLabel.m_bVisible;

                customFont = regionLabel.m_font;
                foreColor = regionLabel.m_color;
                angle = regionLabel.m_dAngle;
            }
            else if (maplayer.m_layerType == MapLayer.LayerType.Other && maplayer is RegionLayer)
            {
                regionLabel = map.m_otherOptions.m_itemNameTextStyle;
                bShowRegionLabel = regionLabel.m_bVisible;

                customFont = regionLabel.m_font;
                foreColor = regionLabel.m_color;
                angle = regionLabel.m_dAngle;
            }
            else
            {
                // River, Road, and Other layers that are not a `RegionLayer` never get a region
                // label.
                bShowRegionLabel = false;
            }

            #endregion Load area fill styles

            if (bShowRegionLabel)
            {
                // The region midpoint goes through a one-element array because
                // `PointFromViewXYToClient` converts arrays; element 0 of the result is the label
                // anchor in client pixels.
                PointFloat[] aPointsPixCoords = { region.m_pfPointMid.ToPointFloat() };
                PointFloat pointRenderPoint = m_viewXY.PointFromViewXYToClient(aPointsPixCoords, prmfZoomX, prmfZoomY, prmdMinX, prmdMaxX, map.m_axisX, prmAxisY)[0];

                // `m_rectLabelBounds` is passed by `ref`, so the item and the region work from the
                // same measured bounds.
                BatchTextDrawItem btdi = new BatchTextDrawItem(region, null, region.m_strName, pointRenderPoint, customFont, foreColor, Alignment.Center, Alignment.Center, angle, ref region.m_rectLabelBounds);

                //Update measurements
                bIncreaseSize |= region.m_bResizing;
                // `bIncreaseSize` is a `ref` that is ORed with the region's flag, so once any
                // region reports resizing it stays true for the caller. Clearing `m_bResizing`
                // makes a region ask for re-measuring only once. Measuring goes through `wtejf`
                // with the label's text and font.
                if (bIncreaseSize)
                {
                    region.m_bResizing = false;
                    region.m_rectLabelBounds = wtejf(btdi.m_strText, btdi.m_font);
                    btdi.m_rectFTextMeasured = region.m_rectLabelBounds;
                }

                //Find render point
                region.m_rectLabelBounds.Location = new PointFloat(0, 0);
                // Centres the label on the anchor. For example, bounds 40×12 at anchor (100, 50)
                // are first moved to (0, 0) and then offset by (100 − 20, 50 − 6), giving a
                // rectangle at (80, 44).
                region.m_rectLabelBounds.Offset(pointRenderPoint.X - (region.m_rectLabelBounds.Width / 2f), pointRenderPoint.Y - (region.m_rectLabelBounds.Height / 2f));

                // These five lists are appended in lockstep, so index k in `wteme`, `wtemf`,
                // `wtemg`, `wtemh` and `wtemi` refers to the same label.
                wteme.Add(btdi);
                wtemf.Add(region.m_rectLabelBounds);
                wtemg.Add(angle);
                wtemh.Add(regionLabel.m_shadow);

                wtemi.Add(prmiMapLayerIndex);

                // A visible label alone is enough for the region to count as visible, even when
                // its outline and fill are clipped away.
                bAnyRegionVisible = true;
            }


            bool bLine = false;
            LineStyle lineStyleOutLine = null;
            // Resolves whether outlines are shown and which `LineStyle` to use; see
            // `_GetLineStyle` for the per-layer-type rules and the `Individual` override.
            _GetLineStyle(map, region, maplayer, out bLine, out lineStyleOutLine);

            var layer = maplayer as RegionLayer;

            // Cleared on every call so it holds only screen curves produced in this pass. The fill
            // pass below clears it again and refills it.
            region.m_curvecoordsScreen.Clear();
            // region's points already converted to drawing data
            // no change in bounds, need not to reload all this data
            if (bRecalculateGfx)
            {
                // No outline is built unless the layer shows lines and a style was resolved; a
                // visible layer whose draw style resolves to no style draws no outline.
                if (bLine && lineStyleOutLine != null) //outlines of region
                {
                    int iLen = region.m_aPoints.Length;
                    PointFloat[] coordsCurve = null;

                    // The bounds are reset once, before the shape loop. They therefore accumulate
                    // over all shapes handled so far, and each clip test below uses the union of
                    // those shapes' pixel bounds.
                    fXmin = float.MaxValue;
                    fYmin = float.MaxValue;

                    fXmax = float.MinValue;
                    fYmax = float.MinValue;

                    for (int iShape = 0; iShape < iLen; iShape++)
                    {
                        coordsCurve = region.m_aPoints[iShape];
                        // Null shapes and shapes with fewer than two points cannot form a line
                        // segment and are skipped.
                        if (coordsCurve != null && coordsCurve.Length >= 2)
                        {
                            // The view edges arrive as `double` and are cast to `float` to match
                            // the `PointFloat` data coordinates.
                            float minX = (float)prmdMinX;
                            float minY = (float)prmdMinY;
                            float maxX = (float)prmdMaxX;
                            float maxY = (float)prmdMaxY;

                            // A shape whose first vertex lies inside the view is accepted at once.
                            // Otherwise `_LineIntersectionTest` checks whether any later vertex or
                            // segment reaches the view. `maxY` is passed as that method's upper
                            // edge and `minY` as its lower edge, to match its parameter meaning.
                            PointFloat intersectA = coordsCurve[0];

                            //Coords are within the current area, no need to check whether they are overlapping borders
                            if ((minX <= intersectA.X && intersectA.X <= maxX &&
                                minY <= intersectA.Y && intersectA.Y <= maxY) ||
                                _LineIntersectionTest(coordsCurve, intersectA, minX, maxY, maxX, minY))
                            {

                                Arction.RenderingDefinitions.PointFloat[] coordsCurveInPixels = null;

                                // Inside this recalculation block `drawdataF1` was set to null
                                // above, so the conversion always runs here.
                                if (region.drawdataF1 == null)
                                {
                                    coordsCurveInPixels = m_viewXY.PointFromViewXYToClient(coordsCurve.ToRenderingEng(), prmfZoomX, prmfZoomY,
                                        prmdMinX, prmdMaxX, map.m_axisX, prmAxisY);

                                    // Consecutive repeated pixel points are collapsed, so several
                                    // data points that fall on the same pixel do not produce
                                    // zero-length segments.
                                    coordsCurveInPixels = m_rd.RemoveSubsequentDuplicatePoints(coordsCurveInPixels);

                                    int Len = coordsCurveInPixels.Length;
                                    // Scans the converted pixels to widen the running bounding box
                                    // used by the clip test that follows.
                                    for (int i = 0; i < Len; i++)
                                    {
                                        if (coordsCurveInPixels[i].X < fXmin)
                                        {
                                            fXmin = coordsCurveInPixels[i].X;
                                        }

                                        if (coordsCurveInPixels[i].X > fXmax)
                                        {
                                            fXmax = coordsCurveInPixels[i].X;
                                        }

                                        if (coordsCurveInPixels[i].Y < fYmin)
                                        {
                                            fYmin = coordsCurveInPixels[i].Y;
                                        }

                                        if (coordsCurveInPixels[i].Y > fYmax)
                                        {
                                            fYmax = coordsCurveInPixels[i].Y;
                                        }
                                    }
                                }


                                //drawing line
                                //clipping - do not render lines that are drawn somewhere outside clipping rectangle
                                if (fXmax < m_viewXY.virtualRenderRect.Left || m_viewXY.virtualRenderRect.Right < fXmin
                                    || fYmax < m_viewXY.virtualRenderRect.Top || m_viewXY.virtualRenderRect.Bottom < fYmin)
                                {

                                }
                                else
                                {
                                    // This branch runs only when the pixel bounds overlap
                                    // `virtualRenderRect`; fully off-screen shapes fall into the
                                    // empty branch and produce no buffer.
                                    if (coordsCurveInPixels != null)
                                    {
                                        // The outline width, pattern, pattern scale,
                                        // anti-aliasing, ARGB colour and line cap all come from
                                        // the resolved `LineStyle`.
                                        listDrawData.Add(m_rd.MakeLineDrawData(coordsCurveInPixels, false,
                                            (float)lineStyleOutLine.m_dWidth, lineStyleOutLine.m_enumPattern, lineStyleOutLine.m_iPatternScale, lineStyleOutLine.m_enumAntiAliasing, lineStyleOutLine.m_color.ToArgb(), lineStyleOutLine.m_enumLineCap, true, false));

                                        // The screen curve is kept on the region alongside its
                                        // buffer.
                                        region.m_curvecoordsScreen.Add(coordsCurveInPixels.ToWpf());
                                    }

                                    // Any shape whose pixel bounds reach the render area marks the
                                    // region visible, even if no buffer was added for it.
                                    bAnyRegionVisible = true;
                                }
                            }
                        }
                    }
                }
            }

            //Batch vertex buffers (DrawData structures)

            if (region.drawdataF1 == null && listDrawData != null ||
                (bRecalculateGfx && listDrawData != null))
            {
                // The old array is disposed before replacement. After the reset above it is
                // already null whenever this branch runs, so in that case nothing is released
                // here.
                DrawData.Dispose(region.drawdataF1);
                region.drawdataF1 = listDrawData.ToArray();
            }
            else
            {
                //Offset cached drawdatas when draged
                float x = map.m_lastDragX;
                float y = map.m_lastDragY;

                // The cached outline buffers are reused and panned by the map's last drag delta.
                // For example, a drag of (5, −3) shifts every vertex 5 px right and 3 px up in
                // client coordinates, without converting any coordinates again.
                int drawLen = region.drawdataF1.Length;
                for (int i = 0; i < drawLen; i++)
                {
                    _OffsetDrawData(region.drawdataF1[i], x, y);
                }
            }

            // The fill, combined buffer and rectangle caches must all exist to skip the fill
            // rebuild; if any one of them is missing, the fill is rebuilt even when the outline
            // cache was reused.
            bRecalculateGfx |=
                region.drawdataF == null ||
                region.drawdataCombined == null ||
                region.MapRegionLatestRectanglesWithArea == null;


            // Area fill applies only to `RegionLayer` layers whose region draw style is not `Off`.
            // Everything else takes the cached-panning branch below.
            if (layer != null && layer.m_drawStyleRegion != Map.DrawStyle.Off &&
                    bRecalculateGfx)
            {

                // Fill geometry comes from `m_aPointsCurves`, while the screen curves stored
                // further down are converted from `m_aPoints` at the same index.
                int iLen = region.m_aPointsCurves.Length;
                PointFloat[][] coordsCurve = region.m_aPointsCurves;

                // The outline pass's screen curves are dropped here; only curves of fill parts
                // that pass the clip test are kept.
                region.m_curvecoordsScreen.Clear();

                // The region's integer pixel bounds start at extreme values, so the first visible
                // curve sets them.
                region.DrawMinX = int.MaxValue;
                region.DrawMinY = int.MaxValue;

                region.DrawMaxX = int.MinValue;
                region.DrawMaxY = int.MinValue;

                // `listDrawDataRegion`, `isTrueHole` and `rects` grow together, so index k in each
                // refers to the same visible curve.
                List<DrawData> listDrawDataRegion = new List<DrawData>(iLen);

                List<bool> isTrueHole = new List<bool>(iLen);
                List<RectangleRD> rects = new List<RectangleRD>(iLen);

                // Set when any curve is culled. It is stored on the region and forces a full
                // recalculation on the next call.
                bool bOutside = false;
                for (int i = 0; i < iLen; i++)
                {
                    PointFloat[] pointsPixCoords = coordsCurve[i];
                    // A polygon needs at least three vertices to be triangulated; shorter curves
                    // are skipped without marking the region as outside.
                    if (pointsPixCoords.Length < 3)
                    {
                        continue;
                    }

                    float minX = (float)prmdMinX;
                    float minY = (float)prmdMinY;
                    float maxX = (float)prmdMaxX;
                    float maxY = (float)prmdMaxY;

                    PointFloat intersectA = pointsPixCoords[0];

                    // A first vertex inside the view accepts the curve directly. Otherwise a curve
                    // that never crosses the view rectangle is culled and marks the region as
                    // outside.
                    if (minX <= intersectA.X && intersectA.X <= maxX &&
                         minY <= intersectA.Y && intersectA.Y <= maxY)
                    { }
                    else if (!_LineIntersectionTest(pointsPixCoords, intersectA, minX, maxY, maxX, minY))
                    {
                        bOutside = true;
                        continue;
                    }

                    // Unlike the outline pass, the bounds here are reset for each curve, so every
                    // clip rectangle belongs to a single curve.
                    fXmin = float.MaxValue;
                    fYmin = float.MaxValue;

                    fXmax = float.MinValue;
                    fYmax = float.MinValue;

                    // Converts data coordinates to client pixels with the map's X axis and the
                    // caller's Y axis.
                    Arction.RenderingDefinitions.PointFloat[] coordsInPixels = m_viewXY.PointFromViewXYToClient(pointsPixCoords.ToRenderingEng(), prmfZoomX, prmfZoomY,
                        prmdMinX, prmdMaxX, prmAxisX, prmAxisY);


                    // Computes this curve's pixel bounding box for the clip test and for the
                    // stored rectangle.
                    for (int j = 0, n = coordsInPixels.Length; j < n; j++)
                    {
                        float fPixCoordX = coordsInPixels[j].X;
                        float fPixCoordY = coordsInPixels[j].Y;

                        if (fPixCoordX < fXmin)
                        {
                            fXmin = fPixCoordX;
                        }

                        if (fPixCoordX > fXmax)
                        {
                            fXmax = fPixCoordX;
                        }

                        if (fPixCoordY < fYmin)
                        {
                            fYmin = fPixCoordY;
                        }

                        if (fPixCoordY > fYmax)
                        {
                            fYmax = fPixCoordY;
                        }
                    }

                    //clipping - do not render areas that are drawn somewhere outside clipping rectangle
                    if (fXmax < m_viewXY.virtualRenderRect.Left || m_viewXY.virtualRenderRect.Right < fXmin || fYmax < m_viewXY.virtualRenderRect.Top || m_viewXY.virtualRenderRect.Bottom < fYmin)
                    {
                        // The curve lies entirely outside `virtualRenderRect`, so it gets no
                        // buffer and the region is recorded as partly outside.
                        bOutside = true;
                    }
                    else
                    {
                        // A curve counts as a hole when its index appears in `m_aHoleIndexes`. For
                        // example, indexes {2} with i = 2 give true, and any other i gives false.
                        // The loop does not stop early, so duplicate entries do not matter.
                        bool bTrueHole = false;

                        if (region.m_aHoleIndexes != null)
                        {
                            for (int j = 0; j < region.m_aHoleIndexes.Length; j++)
                            {
                                if (region.m_aHoleIndexes[j] == i) bTrueHole = true;
                            }
                        }

                        DrawData dd = null;

                        // The stored rectangle is `(x, y, width, height)`. For example, a box from
                        // (10, 20) to (50, 80) gives (10, 20, 40, 60).
                        rects.Add(new RectangleRD(fXmin, fYmin, fXmax - fXmin, fYmax - fYmin));

                        // The float bounds are truncated to `int` when they widen the region's
                        // draw bounds.
                        if (region.DrawMaxX < fXmax)   region.DrawMaxX = (int)fXmax;
                        if (region.DrawMaxY < fYmax)   region.DrawMaxY = (int)fYmax;
                        if (fXmin < region.DrawMinX)   region.DrawMinX = (int)fXmin;
                        if (fYmin < region.DrawMinY)   region.DrawMinY = (int)fYmin;


                        // Triangles are built in a fixed beige colour. The last argument is true
                        // when exactly one of the two axes is reversed; reversing one axis mirrors
                        // the shape and flips its triangle winding.
                        m_rd.MakeTriangleDrawData(ref dd, coordsInPixels, ColorRD.Beige, prmAxisX.m_bReversed ^ prmAxisY.m_bReversed);

                        listDrawDataRegion.Add(dd);
                        isTrueHole.Add(bTrueHole);

                        // The screen curve stored on the region is converted from `m_aPoints[i]`,
                        // not from the fill curve at the same index.
                        PointFloat[] Curve = m_viewXY.PointFromViewXYToClient(region.m_aPoints[i], prmfZoomX, prmfZoomY,
                            prmdMinX, prmdMaxX, prmAxisX, prmAxisY);

                        region.m_curvecoordsScreen.Add(Curve);
                    }
                }

                // Read back through `region.m_bOutside` in the next call's recalculation test, so
                // a partly hidden region is rebuilt every frame until it is fully inside.
                region.m_bOutside = bOutside;

                // The fill caches are replaced only when at least one curve survived clipping.
                if (0 < listDrawDataRegion.Count)
                {
                    bAnyRegionVisible = true;

                    region.drawdataF = listDrawDataRegion.ToArray();
                    region.drawdataF2 = isTrueHole.ToArray();

                    // The previous combined buffer is released before a new one is made from the
                    // per-curve buffers.
                    if (region.drawdataCombined != null)
                    {
                        ExtensionsClass.DisposeDrawData(region.drawdataCombined);
                    }
                    // Merges the per-curve buffers into one buffer; the separate buffers are still
                    // kept in `drawdataF`.
                    region.drawdataCombined = m_rd.CombineDrawData(listDrawDataRegion, false, false);
                    
                    // One rectangle per surviving curve, in the same order as `drawdataF`.
                    region.MapRegionLatestRectanglesWithArea = rects.ToArray();
                }

                // The region is queued for drawing only if its label, outline or fill was found
                // visible in this call.
                if (bAnyRegionVisible)
                {
                    listRegions.Add(region);
                }
            }
            else
            {
                // Cached path: the fill buffers are panned in place by the last drag delta; a null
                // array is ignored.
                _OffsetDrawData(region.drawdataF, map.m_lastDragX, map.m_lastDragY);

                // The combined buffer is rebuilt from the already-panned fill buffers instead of
                // being panned itself, and the old one is disposed first.
                if (region.drawdataF != null)
                {
                    List<DrawData> listDrawDataCombined = new List<DrawData>(region.drawdataF);
                    if (region.drawdataCombined != null)
                    {
                        ExtensionsClass.DisposeDrawData(region.drawdataCombined);
                    }
                    region.drawdataCombined = m_rd.CombineDrawData(listDrawDataCombined, false, false);
                    listDrawDataCombined.Clear();
                }

                // The cached per-curve rectangles are shifted by the same delta so they keep
                // matching the moved triangles.
                if (region.MapRegionLatestRectanglesWithArea != null)
                {
                    for (int i = 0, n = region.MapRegionLatestRectanglesWithArea.Length; i < n; i++)
                    {
                        region.MapRegionLatestRectanglesWithArea[i].Offset(map.m_lastDragX, map.m_lastDragY);
                    }
                }

                // The integer draw bounds receive the float drag delta through compound
                // assignment, which truncates the result.
                region.DrawMaxX += map.m_lastDragX;
                region.DrawMaxY += map.m_lastDragY;

                region.DrawMinX += map.m_lastDragX;
                region.DrawMinY += map.m_lastDragY;


                // In the cached path the region is always queued, without any visibility check.
                listRegions.Add(region);
            }
        }

        /// <summary>
        /// Offset draw data by x and y.
        /// </summary>
        /// <param name="arrayDD">Draw data.</param>
        /// <param name="x">Offset x.</param>
        /// <param name="y">Offset y.</param>
        private void _OffsetDrawData(DrawData[] arrayDD, float x, float y)
        {
            // A missing array is allowed and simply means there is nothing to pan.
            if (arrayDD == null)
            {
                return;
            }

            for (int i = 0, n = arrayDD.Length; i < n; i++)
            {
                _OffsetDrawData(arrayDD[i], x, y);
            }
        }

        /// <summary>
        /// Offsets the DrawData structure pixels.
        /// </summary>
        /// <param name="dd">DrawData to offset.</param>
        /// <param name="xOffset">X pixels.</param>
        /// <param name="yOffset">Y pixels.</param>
        private void _OffsetDrawData(DrawData dd, float xOffset, float yOffset)
        {
            // Null buffers, or no render device, make this a no-op.
            if (dd == null || m_rd == null)
            {
                return;
            }

            // Vertex data is shifted in place by the device's pan routine, so repeated calls add
            // up.
            m_rd.PanDrawData(dd, xOffset, yOffset);
        }

        /// <summary>
        /// Gets line style.
        /// </summary>
        /// <param name="map">Map.</param>
        /// <param name="region">Region.</param>
        /// <param name="maplayer">Map layer.</param>
        /// <param name="isVisible">Wether region should be rendered.</param>
        /// <param name="lineStyle">Line style.</param>
        private static void _GetLineStyle(Map map, Region region, MapLayer maplayer, out bool isVisible, out LineStyle lineStyle)
        {
            // By default nothing is drawn: not visible, no style. Unhandled layer types return
            // these values, apart from the `Individual` override below.
            isVisible = false;
            lineStyle = null;

            if (maplayer != null)
            {
                // Lake and Land layers are cast to `RegionLayer`, and River and Road layers to
                // `LineLayer`, and the result is used directly, so each of those types must be
                // backed by the matching layer class.
                switch (maplayer.m_layerType)
                {
                    case MapLayer.LayerType.Lake:
                        // For lakes and lands, visibility follows `m_bShowLine`. The shared
                        // options style is used only when the layer's line draw style is
                        // `Options`.
                        isVisible = map.m_lakeOptions.m_bShowLine;
                        if ((maplayer as RegionLayer).m_lineDrawStyle == Map.DrawStyle.Options)
                        {
                            lineStyle = map.m_lakeOptions.m_lineStyle;
                        }

                        break;
                    case MapLayer.LayerType.Land:
                        isVisible = map.m_landOptions.m_bShowLine;
                        if ((maplayer as RegionLayer).m_lineDrawStyle == Map.DrawStyle.Options)
                        {
                            lineStyle = map.m_landOptions.m_lineStyle;
                        }

                        break;
                    case MapLayer.LayerType.River:
                        // For rivers and roads, any line draw style other than `Off` makes the
                        // lines visible.
                        isVisible = (maplayer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off;
                        if ((maplayer as LineLayer).m_lineDrawStyle == Map.DrawStyle.Options)
                        {
                            lineStyle = map.m_riverOptions.m_lineStyle;
                        }

                        break;
                    case MapLayer.LayerType.Road:
                        isVisible = (maplayer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off;
                        if ((maplayer as LineLayer).m_lineDrawStyle == Map.DrawStyle.Options)
                        {
                            lineStyle = map.m_roadOptions.m_lineStyle;
                        }

                        break;
                    case MapLayer.LayerType.Other:
                        // Other layers may be either a line or a region layer, so the type is
                        // checked before reading the draw style.
                        isVisible = map.m_otherOptions.m_bShowLine;
                        if (maplayer is LineLayer && (maplayer as LineLayer).m_lineDrawStyle == Map.DrawStyle.Options)
                        {
                            lineStyle = map.m_otherOptions.m_lineStyle;
                        }
                        else if (maplayer is RegionLayer && (maplayer as RegionLayer).m_lineDrawStyle == Map.DrawStyle.Options)
                        {
                            lineStyle = map.m_otherOptions.m_lineStyle;
                        }
                        break;
                    default:
                        break;
                }
            }

            // `Individual` draw style replaces any style chosen above with the region's own border
            // style, whatever the layer type. Visibility is left as set above.
            LineLayer lineLayer = maplayer as LineLayer;
            RegionLayer regionLayer = maplayer as RegionLayer;

            if (lineLayer != null && lineLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
            {
                lineStyle = region.m_lineStyleBorder;
            }
            else if (regionLayer != null && regionLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
            {
                lineStyle = region.m_lineStyleBorder;
            }
        }

        /// <summary>
        /// Checks whether line crosses rectanngle (prmfMinX, prmfMinY, prmfMaxX, prmfMaxY).
        /// </summary>
        /// <param name="lineCoordinates">Line.</param>
        /// <param name="initialPoint">Initial rectangle point.</param>
        /// <param name="prmfMinX">Rectangle x min.</param>
        /// <param name="prmfMinY">Rectangle upper y edge (the larger y value).</param>
        /// <param name="prmfMaxX">Rectangle x max.</param>
        /// <param name="prmfMaxY">Rectangle lower y edge (the smaller y value).</param>
        /// <returns>Is line intersecting with rectangle.</returns>
        private static bool _LineIntersectionTest(PointFloat[] lineCoordinates, PointFloat initialPoint, float prmfMinX, float prmfMinY, float prmfMaxX, float prmfMaxY)
        {
            // Returns true as soon as any vertex after the first lies in the rectangle or any
            // segment crosses one of its edges. With zero or one coordinate the loop does not run
            // and the result is false.
            bool bIntersects = false;
            // Corners are built from the swapped y meaning: `prmfMinY` is the upper (larger) y
            // edge and `prmfMaxY` the lower one.
            PointFloat TL = new PointFloat(prmfMinX, prmfMinY);
            PointFloat TR = new PointFloat(prmfMaxX, prmfMinY);
            PointFloat BL = new PointFloat(prmfMinX, prmfMaxY);
            PointFloat BR = new PointFloat(prmfMaxX, prmfMaxY);

            PointFloat Intersection;
            Intersection = default(PointFloat);

            // Starts at index 1 because `initialPoint` is the segment start; callers test the
            // first vertex for containment themselves.
            for (int Indexcoord = 1; Indexcoord < lineCoordinates.Length && !bIntersects; Indexcoord++)
            {
                PointFloat NextCoord = lineCoordinates[Indexcoord];

                // Containment uses `prmfMaxY` as the lower bound and `prmfMinY` as the upper
                // bound, matching the swapped parameter meaning.
                if (prmfMinX <= NextCoord.X && NextCoord.X <= prmfMaxX &&
                    prmfMaxY <= NextCoord.Y && NextCoord.Y <= prmfMinY)
                {
                    return true;
                }

                // Quick rejection: if both ends lie on the same outside side of the rectangle
                // (left, right, below or above), the segment cannot cross it, so it advances to
                // the next segment without the edge tests.
                if ((initialPoint.X <= prmfMinX && NextCoord.X <= prmfMinX) ||
                    (prmfMaxX <= initialPoint.X && prmfMaxX <= NextCoord.X) ||
                    (initialPoint.Y <= prmfMaxY && NextCoord.Y <= prmfMaxY) ||
                    (prmfMinY <= initialPoint.Y && prmfMinY <= NextCoord.Y))
                {
                    initialPoint = NextCoord;
                    continue;
                }

                // does intersect any of lines TL-TR, TL-BL, BL-BR, TR-BR
                bIntersects = MathRoutines.CalcTwoLinesIntersection(initialPoint, NextCoord, TL,
                    TR, out Intersection);

                // The edges are tested in the order top, right, bottom, left. For example, with x
                // in 0..10 and y in 0..10, segment (−5, 5)→(15, 5) passes quick rejection, misses
                // the top edge and hits the right edge at (10, 5).
                if (bIntersects) break;

                bIntersects = MathRoutines.CalcTwoLinesIntersection(initialPoint, NextCoord, TR,
                    BR, out Intersection);

                if (bIntersects) break;

                bIntersects = MathRoutines.CalcTwoLinesIntersection(initialPoint, NextCoord, BL,
                    BR, out Intersection);

                if (bIntersects) break;
                bIntersects = MathRoutines.CalcTwoLinesIntersection(initialPoint, NextCoord, TL,
                    BL, out Intersection);

                if (bIntersects) break;

                // The current end becomes the start of the next segment, so consecutive vertices
                // form a polyline.
                initialPoint = NextCoord;
            }

            // Reached when every segment was rejected or missed all four edges, or when a `break`
            // left the loop with true.
            return bIntersects;
        }

        /// <summary>
        /// This returns copy of l so that l remains unchanged since
        /// we don't want to modify user defined LineStyles.
        /// </summary>
        /// <param name="l">Line Style.</param>
        /// <returns>Copy of line style.</returns>
        private LineStyle _CopyLineStyle(LineStyle l)
        {
            // Builds a new `LineStyle` with a null constructor argument and copies colour,
            // anti-aliasing, cap, pattern, width and pattern scale into it, so changes to the copy
            // leave `l` untouched.
            LineStyle ret = new LineStyle(null);
            ret.m_color = l.m_color;
            ret.m_enumAntiAliasing = l.m_enumAntiAliasing;
            ret.m_enumLineCap = l.m_enumLineCap;
            ret.m_enumPattern = l.m_enumPattern;
            ret.m_dWidth = l.m_dWidth;
            ret.m_iPatternScale = l.m_iPatternScale;

            return ret;
        }

        /// <summary>
        /// Render all map layers and regions if Map2D is used.
        /// </summary>
        private void _RenderMapRegions()
        {
            // Each early exit for a missing prerequisite sets `wtemd` before returning.
            if (m_viewXY == null)
            {
                wtemd = true;
                return;
            }

            if (m_rd == null || !m_rd.IsValidDevice())
            {
                wtemd = true;
                return;
            }

            //Chart initialization
            if (m_viewXY.m_listXAxes == null)
            {
                wtemd = true;
                return;
            }

            if (m_viewXY.m_listYAxes == null)
            {
                wtemd = true;
                return;
            }

            Map map = m_viewXY.m_map;
            if (map == null)
            {
                wtemd = true;
                return;
            }

            // An `Off` map returns without setting `wtemd`, unlike the other early exits.
            if (map.m_mapType == Map.MapType.Off)
            {
                return;
            }

            // With no layers yet, `DoRender()` is called and the layers are checked again; if they
            // are still missing, the method gives up.
            if (map.m_MapLayers == null)
            {
                wtemd = true;
                DoRender();
            }

            if(map.m_MapLayers == null)
            {
                wtemd = true;
                return;
            }

            if (map.m_axisX == null)
            {
                wtemd = true;
                return;
            }

            if (map.m_axisY == null)
            {
                wtemd = true;
                return;
            }

            // With a reversed Y axis the triangle winding flips, so face culling is turned off to
            // keep the fills visible.
            if (map.m_axisY.m_bReversed)
            {
                m_rd.SetRenderState(RenderState.CullMode, Cull.None);
            }
            else
            {
                m_rd.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
            }

            // Combined mode clips to `virtualClipRect` and draws all layers through the cached
            // texture; separate mode clips to `virtualRenderRect` and draws each layer directly.
            if (map.m_drawOptimization == Map.RenderingOptimization.CombinedLayers)
            {
                m_rd.SetClipRect(m_viewXY.virtualClipRect);
                _RenderMapLayersCombined(map, 0, map.m_MapLayers.Length - 1);
            }
            else
            {
                m_rd.SetClipRect(m_viewXY.virtualRenderRect);
                _RenderMapLayersSeperately(map);
            }

            // Culling is reset to counter-clockwise afterwards, so the setting does not carry over
            // to later drawing.
            m_rd.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
        }

        /// <summary>
        /// Render all map layers and regions if Map2D is used, with line series between the layers.
        /// </summary>
        /// <param name="prmbBackground">Whether this is the background rendering pass.</param>
        private void _RenderMapRegions(bool prmbBackground)
        {
            if (m_viewXY == null)
            {
                wtemd = true;
                return;
            }
            if (m_rd == null || !m_rd.IsValidDevice())
            {
                wtemd = true;
                return;
            }

            //Chart initialization
            if (m_viewXY.m_listXAxes == null)
            {
                wtemd = true;
                return;
            }
            if (m_viewXY.m_listYAxes == null)
            {
                wtemd = true;
                return;
            }
            Map map = m_viewXY.m_map;
            if (map == null)
            {
                wtemd = true;
                return;
            }

            if (map.m_mapType == Map.MapType.Off)
            {
                return;
            }
            if (map.m_MapLayers == null)
            {
                wtemd = true;
                DoRender();
            }
            if (map.m_MapLayers == null)
            {
                wtemd = true;
                return;
            }
            if (map.m_axisX == null)
            {
                wtemd = true;
                return;
            }
            if (map.m_axisY == null)
            {
                wtemd = true;
                return;
            }

            // Layers before this index are drawn under the line series and the rest over them.
            // When the index is 0, the first range is empty (0..−1).
            int irenderIntensitySeriesBeforeLayerIndex = map.m_iRenderIntensitySeriesBeforeLayerIndex;
            // The early returns above guarantee this is true whenever execution reaches here.
            bool bRenderMap = map.m_mapType != Map.MapType.Off && map.m_MapLayers != null;

            //Render map
            if (bRenderMap)
            {
                m_rd.SetClipRect(m_viewXY.virtualRenderRect);

                // Here culling is turned off only when exactly one axis is reversed, matching the
                // winding flag passed to `MakeTriangleDrawData`.
                if (map.m_axisY.m_bReversed ^ map.m_axisX.m_bReversed)
                {
                    m_rd.SetRenderState(RenderState.CullMode, Cull.None);
                }
                else
                {
                    m_rd.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
                }

                // The layers under the series go through the combined path, which may reuse the
                // cached texture.
                _RenderMapLayersCombined(map, 0, irenderIntensitySeriesBeforeLayerIndex - 1);

                m_rd.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
            }

            // Each X axis draws its own line series; the clip rectangle is cleared after each one.
            if (m_viewXY.m_listXAxes != null)
            {
                foreach (AxisX axx in m_viewXY.m_listXAxes)
                {
                    // In sweeping mode the data wraps around. Part 1 is drawn while the scroll
                    // position has not yet entered the gap at the right end of the range.
                    if (axx.m_enumScrollMode == XAxisScrollMode.Sweeping)
                    {
                        // For example, minimum 0, maximum 100 and a 10 % gap give `sweepingGap` =
                        // 10, so a scroll position above 90 switches to part 2.
                        int iSweepingPart = 1;
                        double sweepingRange = axx.m_dMaximum - axx.m_dMinimum;
                        double sweepingGap = (axx.m_dSweepingGapPercents * sweepingRange) / 100;
                        if (axx.m_dScrollPos > axx.m_dMaximum - sweepingGap)
                        {
                            iSweepingPart = 2;
                        }

                        if (iSweepingPart == 1)
                        {
                            axx.renderRect = m_viewXY.virtualRenderRect;
                            m_rd.SetClipRect(axx.renderRect);

                            _RenderLineSeries(axx, axx.m_dMinimum, axx.m_dMaximum, 0, axx.m_dMinimum, iSweepingPart, prmbBackground);

                            m_rd.SetClipRect(RectangleRD.Empty);
                        }
                        else
                        {
                            // `a0` is the axis value where the old sweep resumes after the gap.
                            // With range 100, gap 10 and scroll position 95, `a0` = 95 − 100 + 10
                            // = 5.
                            double a0 = (axx.m_dScrollPos - sweepingRange) + sweepingGap;
                            axx.renderRect.X = MathRoutines.RoundToInt(axx.PixelsFromAxisvalues(a0, false, null));
                            axx.renderRect.Y = m_viewXY.virtualRenderRect.Y;
                            axx.renderRect.Height = m_viewXY.virtualRenderRect.Height;
                            // The old sweep's clip runs from the pixel of `a0` to the right
                            // margin; `wtefr` is the width given to the offscreen render target
                            // below.
                            axx.renderRect.Width = wtefr - m_viewXY.m_iMarginRight - axx.renderRect.X;

                            if (axx.renderRect.Width > 0)
                            {
                                m_rd.SetClipRect(axx.renderRect);

                                _RenderLineSeries(axx, axx.m_dMinimum, axx.m_dMaximum, 0, a0, iSweepingPart, prmbBackground);

                                // After drawing, `renderRect` is widened to full height (`wtefq`)
                                // and to the right edge of `wtefr`.
                                axx.renderRect.Y = 0;
                                axx.renderRect.Height = wtefq;
                                axx.renderRect.Width = wtefr - axx.renderRect.X;

                                m_rd.SetClipRect(RectangleRD.Empty);
                            }

                            // The new sweep's clip starts at the render area's left edge and ends
                            // at the pixel of `scrollPos − range`.
                            RectangleRD crfw = m_viewXY.virtualRenderRect;

                            axx.actualRenderRect.X = crfw.X;
                            axx.actualRenderRect.Y = crfw.Y;
                            axx.actualRenderRect.Height = crfw.Height;

                            // `iGap` converts the gap percentage to pixels of the plot width
                            // between the left and right margins.
                            int iOffset = MathRoutines.RoundToInt(axx.PixelsFromAxisvalues(axx.m_dScrollPos - sweepingRange, false, null));
                            int iGap = MathRoutines.RoundToInt(((wtefr - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * axx.m_dSweepingGapPercents) / 100);

                            // If the current position plus the gap runs past the right margin, the
                            // clip's left edge moves right by the overflow.
                            if (iOffset + iGap > wtefr - m_viewXY.m_iMarginRight)
                            {
                                axx.actualRenderRect.X += iOffset + iGap - (wtefr - m_viewXY.m_iMarginRight);
                            }

                            // A zero or negative width means nothing of the new sweep is visible,
                            // and drawing is skipped.
                            axx.actualRenderRect.Width = iOffset - axx.actualRenderRect.X;

                            if (axx.actualRenderRect.Width > 0)
                            {
                                m_rd.SetClipRect(axx.actualRenderRect);

                                // The new sweep draws the next range window, shifted one range to
                                // the right, with index 1.
                                _RenderLineSeries(axx, axx.m_dMinimum + sweepingRange, axx.m_dMaximum + sweepingRange, 1, axx.m_dMinimum + sweepingRange, iSweepingPart, prmbBackground);

                                axx.actualRenderRect.Height = wtefq;
                                m_rd.SetClipRect(RectangleRD.Empty);
                            }

                        }
                    }
                    else
                    {
                        // Non-sweeping axes draw their whole range into the full render area as a
                        // single part.
                        axx.renderRect = m_viewXY.virtualRenderRect;

                        m_rd.SetClipRect(axx.renderRect);

                        _RenderLineSeries(axx, axx.m_dMinimum, axx.m_dMaximum, 0, axx.m_dMinimum, 1, prmbBackground);
                        m_rd.SetClipRect(RectangleRD.Empty);
                    }
                }
            }

            // The remaining layers are drawn over the series directly with `_RenderMapLayerRange`,
            // followed by the mouse-over highlight.
            if (bRenderMap)
            {
                m_rd.SetClipRect(m_viewXY.virtualRenderRect);

                if (map.m_axisY.m_bReversed ^ map.m_axisX.m_bReversed)
                {
                    m_rd.SetRenderState(RenderState.CullMode, Cull.None);
                }
                else
                {
                    m_rd.SetRenderState(RenderState.CullMode, Cull.Counterclockwise);
                }

                _RenderMapLayerRange(map, irenderIntensitySeriesBeforeLayerIndex, map.m_MapLayers.Length - 1);
                _RenderMyHighlight(map);
            }
        }

        /// <summary>
        /// Draws layers `LayerIndex1`..`LayerIndex2` into an offscreen texture the first time, and
        /// on later calls only blits the existing texture (`map.m_iChartRenderTarget` ≥ 0). If a
        /// blit fails, the target is released so the next call rebuilds it.
        /// </summary>
        private void _RenderMapLayersCombined(Map map, int LayerIndex1, int LayerIndex2)
        {
            if (map == null)
            {
                return;
            }

            // A zero-sized target cannot be created, so nothing is drawn.
            if (wtefr == 0 || wtefq == 0)
            {
                return;
            }

            // This rectangle is passed by `ref` to `DrawMapTexture`.
            RectangleRD clipRect = new RectangleRD(m_viewXY.virtualRenderRect.Location, m_viewXY.virtualRenderRect.Size);

            // Reuse path: the cached texture is drawn and the highlight added on top; the
            // highlight is never baked into the texture.
            if (0 <= map.m_iChartRenderTarget)
            {
                if (m_rd.DrawMapTexture(map.m_iChartRenderTarget, 0, 0, wtefr, wtefq, ref clipRect))
                {
                    _RenderMyHighlight(map);
                    return;
                }
                else
                {
                    // A failed blit releases the target. This call draws nothing more, and the
                    // next call builds a fresh texture.
                    ExtensionsClass.ReleaseRenderTarget(this, ref map.m_iChartRenderTarget);
                }

                return;
            }

            // The target is created at `wtefr` × `wtefq`, and those sizes are stored in
            // `wtega`/`wtefz`.
            map.m_iChartRenderTarget = m_rd.CreateNewRenderTarget(wtefr, wtefq);

            wtega = wtefr;
            wtefz = wtefq;

            // The current render target is saved so it can be restored after drawing offscreen.
            int renderTarget = m_rd.GetRenderTarget();

            m_rd.SetRenderTarget(0, ref map.m_iChartRenderTarget, false);
            // The texture is cleared to transparent so uncovered areas let the chart beneath show
            // through when it is blitted.
            m_rd.Clear(ColorRD.Transparent, 0.0f, 0);

            RectangleRD prev = new RectangleRD(m_viewXY.virtualClipRect.Location, m_viewXY.virtualClipRect.Size);

            // `virtualClipRect` is moved by (−1, −1) only for `_ClearRenderArea` and then
            // restored.
            m_viewXY.virtualClipRect = new RectangleRD(m_viewXY.virtualClipRect.X - 1, m_viewXY.virtualClipRect.Y - 1, m_viewXY.virtualClipRect.Width, m_viewXY.virtualClipRect.Height);
            _ClearRenderArea();

            m_viewXY.virtualClipRect = prev;

            // Draws into the texture via `_randerMapLayers`, then the chosen layer range clipped
            // to `virtualClipRect`.
            _randerMapLayers(map);

            m_rd.SetClipRect(m_viewXY.virtualClipRect);

            _RenderMapLayerRange(map, LayerIndex1, LayerIndex2);

            // Intensity series are baked into the texture only in combined mode with index −1;
            // otherwise they are drawn at the split point in the `bool` overload.
            if (map.m_drawOptimization == Map.RenderingOptimization.CombinedLayers && map.m_iRenderIntensitySeriesBeforeLayerIndex == -1)
            {
                _RenderIntensitySeries(map);
            }

            // Anti-aliasing is turned off and the saved target restored before the texture is
            // drawn to the screen; `renderTarget` is then cleared to −1.
            m_rd.EnableAntiAlias(false);
            m_rd.SetRenderTarget(0, ref renderTarget, true);
            renderTarget = -1;

            // A successful first blit is followed by the highlight; a failed one releases the
            // target just like the reuse path.
            if (m_rd.DrawMapTexture(map.m_iChartRenderTarget, 0, 0, wtefr, wtefq, ref clipRect))
            {
                _RenderMyHighlight(map);
                return;
            }
            else
            {
                ExtensionsClass.ReleaseRenderTarget(this, ref map.m_iChartRenderTarget);
            }

        }

        /// <summary>
        /// Renders the highlight of the map object under mouse.
        /// </summary>
        /// <param name="prmMap">Map.</param>
        private void _RenderMyHighlight(Map prmMap)
        {
            // Only regions and lines are highlighted; other objects under the mouse draw nothing.
            if (prmMap.m_objectUnderMouse != null)
            {
                m_rd.SetClipRect(m_viewXY.virtualRenderRect);

                if (prmMap.m_objectUnderMouse is Region)
                {
                    if (prmMap.m_mouseOverHighLight == MouseOverHighlight.Blink)
                    {
                        // Blink mode uses `wteey` as the colour and increments `wtefo` on every
                        // call; Simple mode uses the map's fixed highlight colour.
                        wtefk.m_color = wteey;
                        wtefo++;
                    }
                    else if (prmMap.m_mouseOverHighLight == MouseOverHighlight.Simple)
                    {
                        wtefk.m_color = prmMap.m_colorSimpleHighlight;
                    }

                    // Regions are highlighted by redrawing only that region's curves through
                    // `_drawRegionsCurves`, using the map's curve settings.
                    _drawRegionsCurves(prmMap, prmMap.m_drawCurves, false, prmMap.m_bRenderLatestDrawDataNoRedraw, true, prmMap.m_objectUnderMouse as Region);
                    return;
                }

                if (prmMap.m_objectUnderMouse is Line)
                {
                    if (prmMap.m_mouseOverHighLight == MouseOverHighlight.Blink)
                    {
                        wtefo++;
                    }

                    Line line = prmMap.m_objectUnderMouse as Line;
                    // Blink mode only increments `wtefo` here; the colour is whatever `wtefk`
                    // already holds.
                    int iHighlightColor = wtefk.m_color.ToArgb();
                    for (int i = 0, n = line.drawdatagraphics.Length; i < n; i++)
                    {
                        // Each line buffer is recoloured to the highlight, drawn, then given back
                        // its previous colour, so the cached buffer keeps its normal look for the
                        // next frame.
                        int iPreviousColor = m_rd.ChangeVerticeColors2D(line.drawdatagraphics[i], iHighlightColor);
                        m_rd.DrawWithDrawData(line.drawdatagraphics[i]);
                        m_rd.ChangeVerticeColors2D(line.drawdatagraphics[i], iPreviousColor);
                    }
                }
            }
        }

        /// <summary>
        /// Draws all layers straight to the current target without the offscreen texture, then the
        /// highlight. The guard repeats the device and view checks so this can be called on its
        /// own.
        /// </summary>
        private void _RenderMapLayersSeperately(Map map)
        {
            if (m_viewXY == null || m_rd == null || !m_rd.IsValidDevice() || map == null)
            {
                return;
            }

            // `_randerMapLayers` runs first, then the whole layer range.
            _randerMapLayers(map);
            _RenderMapLayerRange(map, 0, map.m_MapLayers.Length - 1);
            _RenderMyHighlight(map);
        }

        #endregion
    }
}
