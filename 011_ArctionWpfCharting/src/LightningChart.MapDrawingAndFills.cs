/*
 * Draws the map part of an XY view (region and line layers, background images, heat-map data with
 * labels) and the plot fills and borders. DrawMapRegions orders a map's layers by priority and
 * passes each region to DrawMapRegion, which masks the fill with the stencil and then draws
 * outlines. Line layers are drawn directly from their prepared draw data. Texture handles for
 * backgrounds and bitmap fills are created on first use and recreated whenever m_rd reports them
 * disposed. Anti-alias, clip and sampler state are changed around each draw and mostly restored
 * afterwards, so the order of set, draw and restore calls matters.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Maps;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart : ContentControl, IWeakEventListener
    {
        #region Map

        /// <summary>
        /// Draws the layers whose positions in the priority order fall between iStart and iEnd,
        /// inclusive. It uses the prepared region or line data in m_viewXY.m_mapRegions and
        /// m_mapLines, indexed by layer index. Fill, outline and line style come from the map's
        /// per-type options unless the layer uses the Individual draw style.
        /// </summary>
        private void DrawMapRegions(Map map, int iStart, int iEnd)
        {

            // An empty range, or a view without prepared map regions, draws nothing.
            if (iEnd < iStart)
                return;

            if (m_viewXY == null)
                return;

            if (m_viewXY.m_mapRegions == null)
                return;

            int nRegions = map.m_aLayers.Length;

            // Holds the priorities of the non-null layers still to be placed. Duplicates are kept;
            // they only repeat the minimum search.
            List<int> list = new List<int>(nRegions);

            for (int i = 0; i < nRegions; i++)
            {
                if (map.m_aLayers[i] != null)
                    list.Add(map.m_aLayers[i].m_iPriority);
            }
            //ordering of rendering by layers
            int index = nRegions - 1;

            // Filled from the end, so lower priorities land at higher positions and are drawn
            // later, on top. Example: priorities [5, 2, 5, 9] give nIndexes [3, 2, 0, 1]. Priority
            // 2 goes to position 3. The two 5s take positions 2 and 1, with the lower layer index
            // later. Priority 9 goes to position 0.
            int[] nIndexes = new int[nRegions];
            // Each pass takes the smallest remaining priority, places every layer with that value,
            // and keeps only larger priorities for the next pass. The loop therefore ends once all
            // non-null layers are placed.
            while (0 < list.Count)
            {
                int nMin = int.MaxValue;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] < nMin)
                        nMin = list[i];
                }

                list.Clear();
                for (int i = 0; i < map.m_aLayers.Length; i++)
                {
                    if (map.m_aLayers[i] != null)
                    {
                        int priority = map.m_aLayers[i].m_iPriority;
                        if (priority == nMin)
                        {
                            nIndexes[index--] = i;
                        }
                        else if (nMin < priority)
                            list.Add(priority);
                    }
                }
            }

            // j is a position in the draw order, not a layer index. The layer index comes from
            // nIndexes.
            for (int j = iStart; j <= iEnd; j++)
            {
                int i = nIndexes[j];
                if (map.m_aLayers[i] == null || map.m_aLayers[i].m_bVisible == false)
                    continue;

                MapLayer layer = map.m_aLayers[i];

                bool bFillVisible = false;
                bool bShowLine = false;

                LineStyle lineStyle = null;

                // Lake, Land and Other take fill and outline flags from their options. River and
                // Road have no fill, and their lines are shown unless the layer's line draw style
                // is Off.
                switch (layer.m_layerType)
                {
                    case MapLayer.LayerType.Lake:
                        {
                            bFillVisible = map.m_lakeOptions.m_bFillVisible;
                            bShowLine = map.m_lakeOptions.m_bShowLine;
                            lineStyle = map.m_lakeOptions.m_lineStyle;

                        }
                        break;
                    case MapLayer.LayerType.Land:
                        {
                            bFillVisible = map.m_landOptions.m_bFillVisible;
                            bShowLine = map.m_landOptions.m_bShowLine;
                            lineStyle = map.m_landOptions.m_lineStyle;
                        }
                        break;
                    case MapLayer.LayerType.River:
                        {
                            bShowLine = (layer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off;
                            lineStyle = map.m_riverOptions.m_lineStyle;
                        }
                        break;
                    case MapLayer.LayerType.Road:
                        {
                            bShowLine = (layer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off;
                            lineStyle = map.m_roadOptions.m_lineStyle;
                        }
                        break;
                    case MapLayer.LayerType.Other:
                        {
                            bFillVisible = map.m_otherOptions.m_bFillVisible;
                            bShowLine = map.m_otherOptions.m_bShowLine;
                            lineStyle = map.m_otherOptions.m_lineStyle;
                        }
                        break;

                    default:
                        break;
                }

                // With the Individual line style, lines are always shown, and the null lineStyle
                // makes each line or region use its own style later.
                if (layer is RegionLayer)
                {
                    if ((layer as RegionLayer).m_lineDrawStyle == Map.DrawStyle.Individual)
                    {
                        lineStyle = null;
                        bShowLine = true;
                    }
                }
                else if (layer is LineLayer)
                {
                    if ((layer as LineLayer).m_lineDrawStyle == Map.DrawStyle.Individual)
                    {
                        lineStyle = null;
                        bShowLine = true;
                    }
                }

                MapItem[] aMapItems = m_viewXY.m_mapRegions[i];
                // A layer whose first prepared item is a Region is drawn as regions, and the line
                // branch is skipped. Otherwise its prepared lines are drawn, but only when lines
                // are to be shown.
                if (aMapItems != null && aMapItems.Length > 0 && aMapItems[0] as Region != null)
                {
                    for (int l = aMapItems.Length, k = 0; k < l; k++)
                    {
                        // bForceLineDraw is false here, so DrawMapRegion never draws the
                        // mouse-over highlight rectangle for these calls.
                        DrawMapRegion(map, layer, bFillVisible, bShowLine, false, aMapItems[k] as Region);
                    }
                    continue;
                }
                else if (bShowLine && m_viewXY.m_mapLines != null && m_viewXY.m_mapLines[i] != null)
                {
                    Line[] lines = m_viewXY.m_mapLines[i];
                    LineLayer currentLayer = layer as LineLayer;
                    if (lines != null)
                    {
                        // The current anti-alias state is saved and restored after the layer's
                        // lines, so the per-style changes below do not leak into later drawing.
                        bool bAntiAalias = m_rd.AntiAliasActive();
                        if (lineStyle != null)
                            m_rd.EnableAntiAlias(lineStyle.m_enumAntiAliasing == LineAntialias.Normal);

                        int l2 = lines.Length;

                        for (int k = 0; k < l2; k++)
                        {
                            Line line = lines[k];
                            if (line.m_aDrawData != null)
                            {
                                // With the Individual style, each line replaces lineStyle with its
                                // own and sets anti-aliasing from that style before its draw data
                                // is sent.
                                if (currentLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
                                {
                                    lineStyle = line.m_lineStyle;
                                    m_rd.EnableAntiAlias(lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
                                }

                                for (int nDrawData = line.m_aDrawData.Length, m = 0; m < nDrawData; m++)
                                {

                                    m_rd.DrawWithDrawData(line.m_aDrawData[m]);
                                }
                            }
                        }
                        m_rd.EnableAntiAlias(bAntiAalias);
                    }
                }
            }
        }

      
        /// <summary>
        /// Draws each visible background bitmap stretched over its longitude and latitude box. The
        /// corners are converted to pixels through the map's X and Y axes. Nothing is drawn without
        /// both axes or an empty background list.
        /// </summary>
        private void DrawMapBackground(Map currentMap)
        {
            if (currentMap == null
                || currentMap.m_axisX == null
                || currentMap.m_axisY == null
                || currentMap.m_listBackground == null
                || currentMap.m_listBackground.Count < 1)
            {
                return;
            }
            AxisX axisX = currentMap.m_axisX;
            for (int i = currentMap.m_listBackground.Count, n = 0; n < i; n++)
            {
                MapBackground background = currentMap.m_listBackground[n];
                if (background != null
                    && background.m_bVisible
                    && background.m_bitmap != null)
                {
                    // When wtemd is set, the existing texture is disposed first, so the check
                    // below creates a fresh one from the current bitmap.
                    if (wtemd)
                        ExtensionsClass.DisposeTexture(this, ref background.m_iImageLicensedHandle);

                    // Creates the texture only when no handle exists yet (negative) or m_rd
                    // reports it disposed, using the background's alpha.
                    if (background.m_iImageLicensedHandle < 0
                        || m_rd.IsTextureDisposed(background.m_iImageLicensedHandle))
                    {
                        background.m_iImageLicensedHandle = m_rd.CreateTexture(new Arction.RenderingEngine.BitmapDataWinForms(background.m_bitmap), background.m_iImageAlpha);
                    }

                    RectangleRD originalRectangle = new RectangleRD();

                    // The X axis converts longitudes and the Y axis converts latitudes through its
                    // cached translation. Corners are taken as given and sorted afterwards.
                    float forigMinX = axisX.ValueToPixelPositionForaxisX(background.m_dLongitudeMin, false, null);
                    float forigMaxX = axisX.ValueToPixelPositionForaxisX(background.m_dLongitudeMax, false, null);

                    float forigMinY = currentMap.m_axisY.TranslateValueToCoordinateCachedforYaxis(background.m_dLatitudeMin);
                    float forigMaxY = currentMap.m_axisY.TranslateValueToCoordinateCachedforYaxis(background.m_dLatitudeMax);

                    // An axis can map the larger value to the smaller pixel coordinate, as with a
                    // reversed axis. Swapping keeps the size computed below non-negative.
                    if (forigMaxX < forigMinX)
                    {
                        float tmp = forigMinX;
                        forigMinX = forigMaxX;
                        forigMaxX = tmp;
                    }
                    if (forigMaxY < forigMinY)
                    {
                        float tmp = forigMaxY;
                        forigMaxY = forigMinY;
                        forigMinY = tmp;
                    }

                    originalRectangle.Size = new SizeFloat(forigMaxX - forigMinX, forigMaxY - forigMinY);
                    originalRectangle.Location = new PointFloat(forigMinX, forigMinY);

                    // Location and size are truncated separately. Example: minX 10.7 and maxX
                    // 110.2 give X 10 and width 99 (from 99.5), so the right edge can fall a pixel
                    // short.
                    RectangleRD r = new RectangleRD((int)originalRectangle.Location.X, (int)originalRectangle.Location.Y, (int)originalRectangle.Width, (int)originalRectangle.Height);

                    // Linear filtering is switched on only when the render options request
                    // anti-aliasing. It is not reset here.
                    if (m_renderOptions.m_uiAntiAliasLevel != 0)
                    {
                        m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Linear);
                        m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Linear);
                    }

                    // wtehu records whether the texture handle was still valid just before this
                    // draw.
                    wtehu = m_rd.IsTextureDisposed(background.m_iImageLicensedHandle) == false;
                    m_rd.DrawTexture(background.m_iImageLicensedHandle,
                                (int)r.Left, (int)r.Top,
                                (int)r.Width, (int)r.Height,
                                currentMap.m_axisX.m_bReversed, currentMap.m_axisY.m_bReversed);
                }
            }
        }

        /// <summary>
        /// Draws one map region. First, when filled or under the mouse, the fill is masked through
        /// the stencil by the region shape minus its excluded parts. Then, if requested, the
        /// outline is drawn from m_aLineGfxData. The shared highlight fill wtefk is changed
        /// temporarily and put back before the fill step ends.
        /// </summary>
        private void DrawMapRegion(Map map, MapLayer layer, bool bFillVisible, bool bDrawRegionLine, bool bForceLineDraw, Region region)
        {
            Map currentMap = map;
            // The fill step runs when fill is visible, or when this region is the current
            // mouse-over item, and only if the region has stencil draw data.
            if ((bFillVisible || currentMap.m_mouseOverItem != null && region == currentMap.m_mouseOverItem) && region.m_fillMapDrawing != null)
            {
                Fill mapFill = null;

                bool bAntiAliasingFill = false;
                // River and Road have no fill options, so mapFill stays null and fill
                // anti-aliasing stays off for them.
                switch (layer.m_layerType)
                {
                    case MapLayer.LayerType.Lake:
                        mapFill = map.m_lakeOptions.m_fill;
                        bAntiAliasingFill = map.m_lakeOptions.m_bAntialiasFill;
                        break;
                    case MapLayer.LayerType.Land:
                        mapFill = map.m_landOptions.m_fill;
                        bAntiAliasingFill = map.m_landOptions.m_bAntialiasFill;
                        break;
                    case MapLayer.LayerType.Other:
                        mapFill = map.m_otherOptions.m_fill;
                        bAntiAliasingFill = map.m_otherOptions.m_bAntialiasFill;
                        break;
                    default:
                        break;
                }

                m_rd.EnableAntiAlias(bAntiAliasingFill);

                // The stencil is cleared, the region shape is written into it, and each excluded
                // part whose flag is set is removed again. The rectangle fills below then appear
                // only inside the remaining shape.
                m_rd.ClearStencil(wteif, 0);

                region.m_fillMapDrawing.MarkVertexDataDirty();
                m_rd.DrawDataAsStencil(region.m_fillMapDrawing);

                // m_aStencilDataExcluded is read at the same indexes as m_aStencilsExcluded, so it
                // must be at least as long.
                if (region.m_aStencilsExcluded != null && region.m_aStencilsExcluded.Length > 0)
                {
                    for (int i = 0; i < region.m_aStencilsExcluded.Length; i++)
                    {
                        if (region.m_aStencilsExcluded[i])
                            m_rd.ClearDataFromStencil(region.m_aStencilDataExcluded[i]);
                    }
                }

                RegionLayer rLayer = layer as RegionLayer;

                // The fill is drawn over the region's whole bounding box. The stencil, not this
                // rectangle, gives the region its shape.
                RectangleRD rectMapRegion = new RectangleRD(region.DrawMinX, region.DrawMinY, region.DrawMaxX - region.DrawMinX, region.DrawMaxY - region.DrawMinY);


                m_rd.EnableAntiAlias(bAntiAliasingFill);

                // The shared highlight fill is changed below. Its color and gradient type are kept
                // here so they can be put back at the end.
                ColorRD tmp = wtefk.m_fillColor;
                GradientFill tmpFillType = wtefk.m_enumGradientFillType;

                {
                    // The highlight fill is forced to a solid color for this region. Its gradient
                    // type is put back below.
                    wtefk.m_enumGradientFillType = GradientFill.Solid;
                }

                // A visible fill uses the region's own m_fillArea for the Individual style, or the
                // layer-type option fill for the Options style. Its vertex data is marked dirty so
                // it is rebuilt for this bounding box.
                if (bFillVisible)
                {
                    if (rLayer.m_drawStyleRegion == Map.DrawStyle.Individual)
                    {
                        if (region.m_fillArea.m_fillPolygonDrawing != null)
                            region.m_fillArea.m_fillPolygonDrawing.MarkVertexDataDirty();
                        if (region.m_fillArea.m_fillVerticeDrawing != null)
                            region.m_fillArea.m_fillVerticeDrawing.MarkVertexDataDirty();

                        DrawRect(rectMapRegion, region.m_fillArea, false, RectangleRD.Empty);
                    }
                    else if (rLayer.m_drawStyleRegion == Map.DrawStyle.Options)
                    {
                        if (mapFill.m_fillPolygonDrawing != null)
                            mapFill.m_fillPolygonDrawing.MarkVertexDataDirty();
                        if (mapFill.m_fillVerticeDrawing != null)
                            mapFill.m_fillVerticeDrawing.MarkVertexDataDirty();

                        DrawRect(rectMapRegion, mapFill, false, RectangleRD.Empty);
                    }
                }
                else
                {
                    // With no visible fill, only the highlight is drawn. Its color is rebuilt
                    // through ColorRD.FromArgb with SWP_HIDEWINDOW and restored below.
                    wtefk.m_fillColor = ColorRD.FromArgb(SWP_HIDEWINDOW, wtefk.m_fillColor);
                    wtefk.m_enumGradientFillType = GradientFill.Solid;

                }

                // The highlight fill's cached geometry is marked dirty because its rectangle and
                // color differ per region.
                if (wtefk.m_fillPolygonDrawing != null)
                    wtefk.m_fillPolygonDrawing.MarkVertexDataDirty();
                if (wtefk.m_fillVerticeDrawing != null)
                    wtefk.m_fillVerticeDrawing.MarkVertexDataDirty();

                // The highlight rectangle is drawn only for the mouse-over region, with
                // highlighting not None and bForceLineDraw set.
                if (currentMap.m_mouseOverItem == region && map.m_mouseOverHighLight != MouseOverHighlight.None && bForceLineDraw)
                {
                    DrawRect(rectMapRegion, wtefk, false, RectangleRD.Empty);
                }

                // The color was changed only in the no-fill branch, so only then is it restored.
                // The gradient type is restored in both cases.
                if (bFillVisible == false)
                {
                    wtefk.m_fillColor = tmp;
                }
                wtefk.m_enumGradientFillType = tmpFillType;

                // The stencil is switched off so later drawing is not masked.
                m_rd.DisableStencil();
            }

            //draw lines
            if (bDrawRegionLine)
            {
                // The outline step ends the method when the region has no line data, or when the
                // layer is not a RegionLayer. A fill already drawn is unaffected.
                if (region.m_aLineGfxData.Length == 0)
                    return;
                m_rd.DisableStencil();

                if (layer is RegionLayer == false)
                {
                    return;
                }
                bool bAntiAliasRegionLineDrawing = false;
                if (layer is RegionLayer)
                {
                    RegionLayer rRLayer = layer as RegionLayer;
                    // With the Options style, anti-aliasing follows the layer type's option line
                    // style. With Individual, it follows the region's own border style. River and
                    // Road stay non-anti-aliased.
                    if (rRLayer.m_lineDrawStyle == Map.DrawStyle.Options)
                    {
                        switch (layer.m_layerType)
                        {
                            case MapLayer.LayerType.Lake:
                                bAntiAliasRegionLineDrawing = map.m_lakeOptions.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal;
                                break;
                            case MapLayer.LayerType.Land:
                                bAntiAliasRegionLineDrawing = map.m_landOptions.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal;
                                break;
                            case MapLayer.LayerType.Other:
                                bAntiAliasRegionLineDrawing = map.m_otherOptions.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal;
                                break;
                            default:
                                break;
                        }
                    }
                    else if (rRLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
                    {
                        bAntiAliasRegionLineDrawing = (region.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal);
                    }
                }
                int nDrawFrameGfxDataCount = region.m_aLineGfxData.Length;
                m_rd.EnableAntiAlias(bAntiAliasRegionLineDrawing);

                // A highlighted outline is drawn in the option line color for Lake, Land and
                // Other, and otherwise in the highlight fill color.
                if (currentMap.m_mouseOverItem == region && map.m_mouseOverHighLight != MouseOverHighlight.None)
                {
                    int argb = wtefk.m_fillColor.ToArgb();
                    if (layer.m_layerType == MapLayer.LayerType.Lake)
                    {
                        argb = map.m_lakeOptions.m_lineStyle.m_lineColor.ToArgb();
                    }
                    else if (layer.m_layerType == MapLayer.LayerType.Land)
                    {
                        argb = map.m_landOptions.m_lineStyle.m_lineColor.ToArgb();
                    }
                    else if (layer.m_layerType == MapLayer.LayerType.Other)
                    {
                        argb = map.m_otherOptions.m_lineStyle.m_lineColor.ToArgb();
                    }

                    for (int i = 0; i < nDrawFrameGfxDataCount; i++)
                    {
                        // The vertex colors are replaced for the draw. The value returned by
                        // ChangeVerticeColors2D is written back afterwards when it differs from
                        // argb, so the stored outline keeps its color for later frames.
                        int tmpColor = m_rd.ChangeVerticeColors2D(region.m_aLineGfxData[i], argb);
                        m_rd.DrawWithDrawData(region.m_aLineGfxData[i]);
                        if (tmpColor != argb)
                            m_rd.ChangeVerticeColors2D(region.m_aLineGfxData[i], tmpColor);
                    }
                }
                else
                {
                    for (int i = 0; i < nDrawFrameGfxDataCount; i++)
                    {
                        m_rd.DrawWithDrawData(region.m_aLineGfxData[i]);
                    }
                }
            }
        }
        /// <summary>
        /// Draws the heat-map data and labels only for the map bound to the given X axis. It does
        /// nothing when the view has no map.
        /// </summary>
        private void DrawHeatMapToMap(AxisX axisX)
        {
            Map currentMap = m_viewXY.m_map;
            if (currentMap != null)
            {
                // Drawing is skipped when the map is off or a rendering optimization is active.
                // The exception is when m_iRenderIntensitySeriesBeforeLayerIndex is set to
                // anything other than -1.
                if ((currentMap.m_mapType == Map.MapType.Off || currentMap.m_drawOptimization != Map.RenderingOptimization.None) && currentMap.m_iRenderIntensitySeriesBeforeLayerIndex == -1)
                {
                    return;
                }
                if (currentMap.m_axisX == axisX)
                    DrawHeatMap(currentMap);
            }
        }

        /// <summary>
        /// Draws the draw data in wtemj with anti-aliasing off, then the labels from wteme with
        /// their shadows. The label rectangles, angles and shadow sources wtemf, wtemg and wtemh
        /// are read at the same index as wteme.
        /// </summary>
        private void DrawHeatMap(Map currentMap)
        {
            bool bAntiAlias = m_rd.AntiAliasActive();
            // The previous anti-alias state is restored only if it was on. The method itself
            // always ends with anti-aliasing off.
            m_rd.EnableAntiAlias(false);

            int i = 0;
            int count = wtemj.Count;
            for (; i < count; i++)
            {
                m_rd.DrawWithDrawData(wtemj[i]);
            }

            if (bAntiAlias)
                m_rd.EnableAntiAlias(true);

            int nLabelCount = wteme.Count;
            // When labels may not overlap, the visible subset and its shadows are rebuilt only
            // when wtemd is set. Otherwise the lists cached on the map from an earlier call are
            // drawn again.
            if (!currentMap.m_bOverlapLabels)
            {
                if (wtemd)
                {
                    currentMap.m_listDrawItemsToDraw = new List<BatchTextDrawItem>(nLabelCount);
                    // Room is reserved for eight shadow items per label.
                    currentMap.m_listShadowsToDraw = new List<BatchTextDrawItem>(nLabelCount * 8);
                    List<RectangleRD> listPlacedRectangles = new List<RectangleRD>(nLabelCount);
                    List<double> listPlacedAngles = new List<double>(nLabelCount);
                    int nPlacedRectangles = 0;
                    for (int iLabel = 0; iLabel < nLabelCount; iLabel++)
                    {
                        BatchTextDrawItem item = wteme[iLabel];

                        RectangleRD rectangle = wtemf[iLabel];
                        double dAngle = wtemg[iLabel];

                        bool bDraw = false;

                        // Placement is greedy in label order: a label is kept only if its rotated
                        // rectangle overlaps none already kept. Example: if B overlaps A, and C
                        // overlaps only B, then A and C are kept and B is dropped, because C is
                        // tested only against kept labels.
                        for (int iRect = 0; iRect < nPlacedRectangles; iRect++)
                        {
                            RectangleRD rectOther = listPlacedRectangles[iRect];
                            double dAngleOther = listPlacedAngles[iRect];

                            // Test are the labels overlapping
                            if (MathRoutines.Overlap(rectOther, dAngleOther, rectangle, dAngle))
                            {
                                bDraw = true;
                                break;
                            }
                        }

                        if (!bDraw)
                        {
                            currentMap.m_listDrawItemsToDraw.Add(item);

                            listPlacedRectangles.Add(rectangle);
                            listPlacedAngles.Add(dAngle);

                            // Shadows are collected only for kept labels, so a dropped label
                            // leaves no shadow.
                            currentMap.m_listShadowsToDraw.AddRange(wtemh[iLabel].BatchTextDrawItem(item));

                            nPlacedRectangles++;
                        }
                    }
                }

                // Shadows are drawn before the texts so the text lies on top. The cached lists
                // stay null until the first rebuild.
                if (currentMap.m_listShadowsToDraw != null)
                {
                    if (currentMap.m_listShadowsToDraw.Count > 0)
                        m_rd.DrawRotatedStringBatch(currentMap.m_listShadowsToDraw, false);
                    m_rd.DrawRotatedStringBatch(currentMap.m_listDrawItemsToDraw, false);
                }
            }
            else
            {
                // With overlap allowed, every label and all its shadows are drawn, again shadows
                // first.
                List<BatchTextDrawItem> listShadows = new List<BatchTextDrawItem>(nLabelCount * 8);
                for (int iLabel = 0; iLabel < nLabelCount; iLabel++)
                {
                    BatchTextDrawItem item = wteme[iLabel];

                    listShadows.AddRange(wtemh[iLabel].BatchTextDrawItem(item));
                }

                if (listShadows.Count > 0) m_rd.DrawRotatedStringBatch(listShadows, false);
                m_rd.DrawRotatedStringBatch(wteme, false);
            }
            // While the mouse-over item blinks, wtefo is advanced once per call.
            if (m_viewXY.m_map.m_mouseOverHighLight == MouseOverHighlight.Blink && m_viewXY.m_map.m_mouseOverItem != null)
                wtefo++;
            m_rd.EnableAntiAlias(false);
        }

        #endregion

        #region Image and Background Drawing

        /// <summary>
        /// Fills the view's image rectangle with the graph fill, clipped to m_rectInnerOrigin. It
        /// does nothing when that fill is missing or its style is None.
        /// </summary>
        private void DrawIntermediateFillRect()
        {
            if (m_viewXY != null)
            {
                if (m_viewXY.m_fillGraph != null && m_viewXY.m_fillGraph.m_enumStyle != RectFillStyle.None)
                {
                    DrawRect(new RectangleRD(m_viewXY.m_rectImage.X, m_viewXY.m_rectImage.Y, m_viewXY.m_rectImage.Width, m_viewXY.m_rectImage.Height), m_viewXY.m_fillGraph, true, m_viewXY.m_rectInnerOrigin);
                }
            }
        }

        /// <summary>
        /// Draws a one-pixel, non-anti-aliased solid frame around the image rectangle in the margin
        /// border color. It does nothing when the border is hidden.
        /// </summary>
        private void DrawMarginBorders()
        {
            if (m_viewXY.m_tbMarginBorder != null)
            {
                if (!m_viewXY.m_tbMarginBorder.IsVisible())
                    return;
                const float fDisplace = 1f;
                // The points pair up as the top, bottom, left and right edges. The right and
                // bottom edges are moved in by fDisplace so they fall on the last pixel row and
                // column inside the rectangle.
                PointFloat[] points = new PointFloat[]{
                                            new PointFloat( m_viewXY.m_rectImage.Left,  m_viewXY.m_rectImage.Top),
                                            new PointFloat( m_viewXY.m_rectImage.Right - fDisplace,  m_viewXY.m_rectImage.Top),

                                            new PointFloat( m_viewXY.m_rectImage.Left,  m_viewXY.m_rectImage.Bottom -fDisplace),
                                            new PointFloat( m_viewXY.m_rectImage.Right,  m_viewXY.m_rectImage.Bottom -fDisplace),

                                            new PointFloat( m_viewXY.m_rectImage.Left,   m_viewXY.m_rectImage.Top),
                                            new PointFloat( m_viewXY.m_rectImage.Left,  m_viewXY.m_rectImage.Bottom -fDisplace),
                                            
                                            new PointFloat( m_viewXY.m_rectImage.Right - fDisplace,   m_viewXY.m_rectImage.Top),
                                            new PointFloat( m_viewXY.m_rectImage.Right - fDisplace,  m_viewXY.m_rectImage.Bottom -fDisplace),
                                     };

                m_rd.EnableAntiAlias(false);
                // The line draw data is built, drawn and disposed on every call, so nothing is
                // kept between frames.
                var drawData = m_rd.MakeLineDrawData(points.ToRenderingEng(), true, 1.0f, Arction.RenderingDefinitions.LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.None, m_viewXY.m_tbMarginBorder.m_clrColor.ToArgb(), Arction.RenderingDefinitions.LineJointMitering.Normal, true, false);
                m_rd.DrawWithDrawData(drawData);
                Arction.RenderingEngine.DrawData.Dispose(drawData);
            }

        }

        /// <summary>
        /// Fills a rectangle with a color, gradient and/or bitmap fill, optionally clipped to
        /// useThis. The previous clip rectangle is restored after each part. A null m_rd, a null
        /// fill or the None style draws nothing.
        /// </summary>
        private void DrawRect(RectangleRD rect, Fill fill, bool bClip, RectangleRD useThis)
        {
            if (m_rd == null || fill == null)
            {
                return;
            }

            if (fill.m_enumStyle == RectFillStyle.None)
            {
                return;
            }

            RectangleRD rectClip = RectangleRD.Empty;
            // The current clip is saved before useThis is applied and put back right after the
            // color pass.
            if (bClip)
            {
                rectClip = this.m_rd.GetClipRect();
                this.m_rd.SetClipRect(useThis);
            }

            // Order gives the layering: for ColorOverBitmap the color pass is skipped here and
            // drawn after the bitmap, so the color lies over the image.
            if (fill.m_enumStyle != RectFillStyle.ColorOverBitmap)
            {
                DrawRectColorOrGradient(rect, 0.0, fill, true, bClip);
            }
            if (bClip)
            {
                m_rd.SetClipRect(rectClip);
            }

            if (fill.m_enumStyle == RectFillStyle.Bitmap || fill.m_enumStyle == RectFillStyle.ColorOverBitmap)
            {
                RectangleRD rectClip2 = RectangleRD.Empty;
                if (bClip)
                {
                    rectClip2 = m_rd.GetClipRect();
                    m_rd.SetClipRect(useThis);
                }

                // The bitmap texture is created lazily and recreated whenever m_rd reports it
                // disposed.
                if (fill.m_bitmapFill.m_iImageLicensedHandle < 0
                    || m_rd.IsTextureDisposed(fill.m_bitmapFill.m_iImageLicensedHandle))
                {
                    fill.m_bitmapFill.m_iImageLicensedHandle = m_rd.CreateTexture(new Arction.RenderingEngine.BitmapDataWinForms(fill.m_bitmapFill.m_bitmap), fill.m_bitmapFill.m_iImageAlpha);
                }

                // The destination is truncated to whole pixels, while the unrounded rect is passed
                // along as well.
                RectangleRD rTemp = new RectangleRD((int)rect.Left, (int)rect.Top, (int)rect.Width, (int)rect.Height);

                // The fill's smoothing filter applies only when anti-aliasing is on. Both filters
                // are reset to None after the draw.
                if (m_renderOptions.m_uiAntiAliasLevel != 0)
                {
                    m_rd.SetSamplerState(0, SamplerState.MinFilter, fill.m_bitmapSmoothingFilter);
                    m_rd.SetSamplerState(0, SamplerState.MagFilter, fill.m_bitmapSmoothingFilter);
                }

                wtehu = m_rd.DrawRotatedTexturedRect(rTemp, rect,
                    fill.m_bitmapFill.m_iImageLicensedHandle, fill.m_bitmapFill.m_enumLayout, fill.m_bitmapFill.fOffsetX, fill.m_bitmapFill.fOffsetY, fill.m_bitmapFill.fCoeff, 0, 0);
                if (m_renderOptions.m_uiAntiAliasLevel != 0)
                {
                    m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.None);
                    m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.None);
                }

                if (bClip)
                {
                    m_rd.SetClipRect(rectClip2);
                }
            }

            // Second half of ColorOverBitmap: the color or gradient is drawn over the bitmap drawn
            // above.
            if (fill.m_enumStyle == RectFillStyle.ColorOverBitmap)
            {
                DrawRectColorOrGradient(rect, 0.0, fill, true, bClip);
            }
        }

        /// <summary>
        /// Draws a possibly rotated rectangle with fill, bitmap and border, rotated by angle around
        /// origin. The layers are drawn in order: color or gradient, bitmap, color over bitmap,
        /// border. Each clipped part saves and restores the clip rectangle.
        /// </summary>
        internal void DrawRect(RectangleRD rect, PointFloat origin, Fill fill, bool bClip, RectangleRD rectClip, double angle, BorderType border, float fBorderThickness, ColorRD borderInnerColor, ColorRD borderOuterColor, bool bBorderLinePatternScaling)
        {
            if (m_rd == null)
            {
                return;
            }

            // A None fill still draws when there is a border of positive thickness. Otherwise
            // there is nothing to draw.
            if (fill.m_enumStyle == RectFillStyle.None)
            {
                if (border == BorderType.None || fBorderThickness <= 0)
                    return;
            }

            RectangleRD rectNotClip = RectangleRD.Empty;
            if (bClip)
            {
                rectNotClip = m_rd.GetClipRect();
                m_rd.SetClipRect(rectClip);
            }

            // Bitmap-only fills skip the color pass. ColorOverBitmap draws its color after the
            // bitmap.
            if (fill.m_enumStyle != RectFillStyle.None && fill.m_enumStyle != RectFillStyle.ColorOverBitmap)
            {
                DrawRect(rect, origin, angle, fill, true, !bBorderLinePatternScaling);
            }

            SizeFloat sizeBorder = new SizeFloat(rect.Width, rect.Height);

            // For an inner border each side of the bitmap area is at least one pixel. Example: a
            // 0.4 by 20 rect gives a 1 by 20 size.
            if (border == BorderType.Inner && fBorderThickness > 0)
            {

                if (rect.Width < 1.0f && rect.Height < 1.0f)
                    sizeBorder = new SizeFloat(1, 1);
                else if (rect.Width < 1)
                    sizeBorder = new SizeFloat(1, rect.Height);
                else if (rect.Height < 1.0f)
                    sizeBorder = new SizeFloat(rect.Width, 1);
            }


            // The clip is restored here and set again for the bitmap pass, so each pass leaves the
            // previous clip in place.
            if (bClip)
            {
                m_rd.SetClipRect(rectNotClip);
            }

            if (fill.m_enumStyle == RectFillStyle.Bitmap || fill.m_enumStyle == RectFillStyle.ColorOverBitmap)
            {
                if (fill.m_bitmapFill != null)
                {
                    RectangleRD rectBeforeClip = RectangleRD.Empty;
                    if (bClip)
                    {
                        rectBeforeClip = m_rd.GetClipRect();
                        m_rd.SetClipRect(rectClip);
                    }

                    if (fill.m_bitmapFill.m_iImageLicensedHandle < 0
                        || m_rd.IsTextureDisposed(fill.m_bitmapFill.m_iImageLicensedHandle))
                    {
                        fill.m_bitmapFill.m_iImageLicensedHandle = m_rd.CreateTexture(new Arction.RenderingEngine.BitmapDataWinForms(fill.m_bitmapFill.m_bitmap), fill.m_bitmapFill.m_iImageAlpha);
                    }

                    // The fill's filter is used only when it is not None and anti-aliasing is on.
                    // Otherwise point sampling is set, and it is left in place after the draw.
                    if (fill.m_bitmapSmoothingFilter != TextureFilter.None && m_renderOptions.m_uiAntiAliasLevel != 0)
                    {
                        m_rd.SetSamplerState(0, SamplerState.MinFilter, fill.m_bitmapSmoothingFilter);
                        m_rd.SetSamplerState(0, SamplerState.MagFilter, fill.m_bitmapSmoothingFilter);
                    }
                    else
                    {
                        m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.Point);
                        m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.Point);
                    }
                    float fborderThickness = 0;
                    if (border == BorderType.Inner)
                    {
                        fborderThickness = fBorderThickness;

                    }
                    // For centered bitmaps the rotation center is moved from the rect center to
                    // match origin, and the texture is then drawn centered (0.5, 0.5) at that
                    // point.
                    if (fill.m_bitmapFill.m_enumLayout == BitmapFillLayout.Center)
                    {

                        PointFloat axisRotationCenter = new PointFloat((rect.X + rect.Width / 2),
                                                                        (rect.Y + rect.Height / 2));

                        // The offset before rotation is the distance from origin to the middle in
                        // pixels. Example: origin (0, 0.5) on a 100 by 40 rect gives (50, 0).
                        PointFloat isectOffset = new PointFloat((0.5f - origin.X) * rect.Width,
                                                                 (origin.Y - 0.5f) * rect.Height);


                        PointFloat isectOffset2 = MathRoutines.RotatePoint(new PointFloat(isectOffset.X, isectOffset.Y), MathRoutines.DegreesAsRadians(angle));

                        {
                            // The rotated offset is truncated to whole pixels, and Y is subtracted
                            // because its sign was flipped when the offset was built.
                            axisRotationCenter.X += (int)isectOffset2.X;
                            axisRotationCenter.Y -= (int)isectOffset2.Y;
                        }

                        wtehu = m_rd.DrawRotatedTexturedRect(new PointFloat(0.5f, 0.5f),
                            axisRotationCenter, sizeBorder,
                            fill.m_bitmapFill.m_iImageLicensedHandle, fill.m_bitmapFill.m_enumLayout,
                            fill.m_bitmapFill.fOffsetX, fill.m_bitmapFill.fOffsetY, fill.m_bitmapFill.fCoeff, angle, fborderThickness);
                    }
                    else
                    {
                        // Other layouts rotate about the given origin, with the rect center as the
                        // reference point.
                        PointFloat axisRotationCenter = new PointFloat((rect.X + rect.Width / 2),
                                                                        (rect.Y + rect.Height / 2));

                        wtehu = m_rd.DrawRotatedTexturedRect(new PointFloat(origin.X, origin.Y),
                            axisRotationCenter, sizeBorder,
                            fill.m_bitmapFill.m_iImageLicensedHandle, fill.m_bitmapFill.m_enumLayout,
                            fill.m_bitmapFill.fOffsetX, fill.m_bitmapFill.fOffsetY, fill.m_bitmapFill.fCoeff, angle, fborderThickness);
                    }

                    if (fill.m_bitmapSmoothingFilter != TextureFilter.None && m_renderOptions.m_uiAntiAliasLevel != 0)
                    {
                        m_rd.SetSamplerState(0, SamplerState.MinFilter, TextureFilter.None);
                        m_rd.SetSamplerState(0, SamplerState.MagFilter, TextureFilter.None);
                    }

                    if (bClip)
                    {
                        m_rd.SetClipRect(rectBeforeClip);
                    }
                }
            }

            // For ColorOverBitmap the color or gradient is drawn last among the fill layers, over
            // the bitmap.
            if (fill.m_enumStyle == RectFillStyle.ColorOverBitmap)
            {
                DrawRect(rect, origin, angle, fill, true, !bBorderLinePatternScaling);
            }

            // The border is drawn after every fill layer, so it lies on top, and only when its
            // type is not None and its thickness is positive.
            if (border != BorderType.None && 0 < fBorderThickness)
            {
                m_rd.DrawRotatedBorder(rect, new PointFloat(origin.X, origin.Y), angle, border, fBorderThickness, borderInnerColor, borderOuterColor);
            }
        }

        #endregion
    }
}
