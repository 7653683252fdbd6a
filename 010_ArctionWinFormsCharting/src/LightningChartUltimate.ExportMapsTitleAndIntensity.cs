/*
 * Draws the map parts of an XY view and the chart title: the tile attribution annotation,
 * stretched background images, vector map layers in priority order, city markers and labels, and
 * intensity series placed between map layers. PvtLCU_BeforeBitmapLayerRenderIntensitySeries splits
 * the sorted layer order at m_iRenderIntensitySeriesBeforeLayerIndex. It paints the layers below
 * that point, draws intensity series once or twice per X axis, and then paints the remaining
 * layers. PvtPaintMapLayers is a simpler path that paints the background, every layer and the city
 * labels in one go. The ML flag is set to true before each PvtRebuildMapLayers call and decides
 * whether PvtDrawCityLabels rebuilds its filtered label lists. The parallel lists NL, OL, PL and
 * QL carry the per-label draw item, rectangle, angle and shadow source.
 */
namespace Arction.WinForms.Charting {

    using System;
    using System.Collections.Generic;
    using Arction.WinForms.Charting.Annotations;
    using Arction.WinForms.Charting.Axes;
    using Arction.WinForms.Charting.Maps;
    using Arction.WinForms.Charting.SeriesXY;
    using Arction.WinForms.Charting.Titles;
    using Arction.WinForms.Charting.Views;
    using Arction.WinForms.Charting.Views.ViewXY;
    using Arction.RenderingDefinitions;

    public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode, global::A.JE, System.IDisposable {
        #region Private functions

        /// <summary>
        /// Saves the current transform and restores it at the end, so any change made while drawing
        /// the annotation is undone for the caller. It is read from m_renderingEngine when
        /// FN.m_enumLicenseState is FullLicense, and from GDIGraphics otherwise. Between those
        /// steps it fills the FM annotation with attribution text, styles, sizes and positions it,
        /// and draws it. It does this only while a visible Satellite or Street tile layer exists.
        /// </summary>
        private void PrivateCalculateMapAnchorPointSize() {
            System.Drawing.Drawing2D.Matrix matrixPrevious = null;
            if (this.FN.m_enumLicenseState == global::A.ZK.FullLicense) {
                matrixPrevious = this.GN.m_renderingEngine.Transform;
            }
            else {
                matrixPrevious = this.GN.GDIGraphics.Transform;
            }
            // Only visible tile layers count. A hidden Satellite or Street layer leaves both flags
            // false, and then no attribution is built.
            bool currentlyRenderingGoogle = false;
            bool currentlyRenderingBing = false;
            if (m_viewXY != null) {
                if (m_viewXY.m_map != null) {
                    if (0 < m_viewXY.m_map.m_listTileLayers.Count) {
                        foreach (TileLayer tileLayer in m_viewXY.m_map.m_listTileLayers) {
                            if (tileLayer.m_bVisible) {
                                if (tileLayer.m_layerType == TileLayer.LayerType.Satellite) {
                                    currentlyRenderingGoogle = true;
                                }
                                else if (tileLayer.m_layerType == TileLayer.LayerType.Street) {
                                    currentlyRenderingBing = true;
                                }
                            }
                        }
                    }
                }
            }
            // With neither flag set, nothing is measured or drawn, but the transform restore below
            // still runs.
            if (currentlyRenderingGoogle || currentlyRenderingBing) {
                string strText = "";
                // Item1 of GetTileTerms is appended to one of three stored prefixes. The prefix is
                // picked by which tile layer kinds are visible.
                string strAttributionText = m_viewXY.m_map.GetTileTerms().Item1;
                // Satellite only uses prefix 23931, both kinds use 23962 and Street only uses
                // 24007. The three branches cannot overlap, so exactly one prefix is chosen.
                if (currentlyRenderingGoogle && !currentlyRenderingBing) {
                    strText = global::A.HM.C(23931) + strAttributionText;
                }
                if (currentlyRenderingBing) {
                    if (currentlyRenderingGoogle) {
                        strText = global::A.HM.C(23962) + strAttributionText;
                    }
                    else { 
                        strText = global::A.HM.C(24007) + strAttributionText;
                    }
                }
                this.FM.m_strText = strText;

                if (this.FM != null) {
                    if (this.FM.m_textStyle.m_font != null) {
                        // The annotation owns its font, so the previous one is disposed before a
                        // new one is assigned. Otherwise every call would leave a font object
                        // behind.
                        this.FM.m_textStyle.m_font.Dispose();
                    }
                    this.FM.m_textStyle.m_font = global::A.EB.C(global::A.DB.YB);
                    // The settings from here on leave only the text visible: screen-coordinate
                    // placement, no box shadow, fill, border or visible arrow, and it cannot be
                    // dragged. Black text with a half-transparent white high-contrast outline
                    // keeps it readable over map imagery.
                    this.FM.m_locationCoordSystem = CoordinateSystem.ScreenCoordinates;
                    this.FM.m_sizing = AnnotationXYSizing.ScreenCoordinates;
                    this.FM.m_shadow.m_bVisible = false;
                    this.FM.m_textStyle.m_color = System.Drawing.Color.Black;
                    this.FM.m_textStyle.m_shadow.m_style = TextShadowStyle.HighContrast;
                    this.FM.m_textStyle.m_shadow.m_contrastColor = System.Drawing.Color.FromArgb(100, 255, 255, 255);
                    this.FM.m_bMoveByMouse = false;
                    this.FM.m_fill.m_enumStyle = RectFillStyle.None;
                    this.FM.m_bBorderVisible = false;
                    this.FM.m_lineStyleArrow.m_color = System.Drawing.Color.Transparent;
                    FM.PrivateAttachToChart(m_viewXY);
                }


                // The rectangle returned for the text and font gives the annotation size, padded
                // by 5 pixels in each direction. For example, a 120 x 14 result gives a 125 x 19
                // size.
                System.Drawing.Rectangle textSize = this.BG.Invoke(FM.m_strText, FM.m_textStyle.m_font);

                FM.m_sizeScreenCoords = new SizeFloatXY(FM, textSize.Width + 5, textSize.Height+5);

                // The location is kept inside the right and bottom margins. With au = 800, a right
                // margin of 20 and width 125, offsetX = 800 - 20 - 62.5 - 5 = 712.5.
                // textSize.Height / 2 is integer division, so height 14 gives 7; with at = 600 and
                // a bottom margin of 40, offsetY = 600 - 40 - 7 - 5 = 548.
                float offsetX = this.au - m_viewXY.m_iMarginRight-FM.m_sizeScreenCoords.m_fWidth / 2f - 5f;
                float offsetY = this.at - m_viewXY.m_iMarginBottom - textSize.Height / 2 - 5;
                FM.m_pnLocationScreenCoords = new PointFloatXY(FM, offsetX, offsetY);

                FM.m_bParameterChanged[0] = true;

                // The annotation is drawn against its own X axis range, with parameter 0, factor 1
                // and an empty rectangle.
                PvtDrawIntensitySeriesTexts(FM.m_AxisX.m_dMinimum, FM.m_AxisX.m_dMaximum, 0, 1, System.Drawing.Rectangle.Empty, FM, null);
            }
            // Restores the transform through the same route that was used to save it.
            if (this.FN.m_enumLicenseState == global::A.ZK.FullLicense) {
                this.GN.m_renderingEngine.Transform = matrixPrevious;
            }
            else
                this.GN.GDIGraphics.Transform = matrixPrevious;
        }
        /// <summary>
        /// Full repaint path for a map. It returns early when there is no view or no GN, and when
        /// the layers have not been built yet (m_layerInfos is null). The order is background
        /// images, then every layer from sorted position 0 to the last, then city markers and
        /// labels, so the labels end up on top.
        /// </summary>
        private void PvtPaintMapLayers()
        {
            if (this.m_viewXY == null ||
                this.GN == null)
                return;

            Map map = this.m_viewXY.m_map;
            if (map.m_layerInfos == null)
                return;
            

            this.PvtDrawBackground(map);

            // Sets the chart area through CalculateBoundingBoxes before the layers are painted.
            // PvtDrawBackground may have changed it for each background.
            this.GN.CalculateBoundingBoxes(m_viewXY.m_RectfChartArea);
            this.PvtPaintLayers(map, 0, map.m_layerInfos.Length - 1);

            this.PvtDrawCityLabels(map);
        }

        /// <summary>
        /// Each visible, non-null background image is stretched over the screen rectangle spanned
        /// by its longitude and latitude bounds. The images are drawn in list order, so later
        /// backgrounds cover earlier ones where they overlap.
        /// </summary>
        private void PvtDrawBackground(Map voiMap)
        {
            AxisX xAxis = voiMap.m_xAxis;

            for (int i = 0, loopTo = voiMap.m_listBackground.Count; i < loopTo; i++)
            {
                MapBackground background = voiMap.m_listBackground[i];
                if (background != null &&
                background.m_bVisible)
                {
                    // The vertical flip hint follows the Y axis reversal, so a reversed latitude
                    // axis shows the image upside down to match.
                    background.m_bFlippedVerticallyHint = voiMap.m_yAxis.m_bReversed;
                    float fLeft = xAxis.ValueToCoord(background.m_dLongitudeMin, true);
                    float fRight = xAxis.ValueToCoord(background.m_dLongitudeMax, true);
                    float fTop = voiMap.m_yAxis.PerformWorldValueToCoord(background.m_dLatitudeMin);
                    float fBottom = voiMap.m_yAxis.PerformWorldValueToCoord(background.m_dLatitudeMax);
                    // Swapping keeps fTop at or above fBottom, so the size height stays positive
                    // whichever way the latitude axis runs.
                    if (fTop < fBottom)
                    {
                        float fTmp = fTop;
                        fTop = fBottom;
                        fBottom = fTmp;
                    }

                    // An origin of 0.5, 0.5 makes pos the center of the rectangle. For example,
                    // fLeft 100, fRight 300, fTop 250 and fBottom 50 give pos (200, 150) and size
                    // (200, 200).
                    PointFloat origin = new PointFloat(0.5f, 0.5f);
                    PointFloat pos = new PointFloat((fLeft + fRight) / 2f, (fTop + fBottom) / 2f);
                    SizeFloat size = new SizeFloat(fRight - fLeft, fTop - fBottom);

                    BitmapFill fill = new BitmapFill(null);
                    // The temporary fill holds a clone, so the fill can be disposed after drawing
                    // while the background keeps its own image.
                    fill.m_image = background.m_image != null? (System.Drawing.Image)background.m_image.Clone() : null;
                    fill.m_enumLayout = BitmapFillLayout.Stretch;
                    fill.m_imageTintColor = System.Drawing.Color.White;

                    this.GN.CalculateBoundingBoxes(m_viewXY.m_RectfChartArea);
                    this.GN.DrawRectangle(origin, pos, size, fill, 0d, 0f);

                    fill.Dispose();
                }
            }
        }

        /// <summary>
        /// Draws the layers whose positions in the sorted draw order fall between viFirst and
        /// viLast inclusive. These are positions, not raw layer indexes, which lets a caller paint
        /// part of the stack, put intensity series in between, and paint the rest. An empty range
        /// (viLast &lt; viFirst) or missing polygon regions draws nothing.
        /// </summary>
        private void PvtPaintLayers(Map voiMap, int viFirst, int viLast)
        {
            if (viLast < viFirst ||
                this.m_viewXY == null)
                return;

            if (this.m_viewXY.m_ppGonRegions == null)
                return;

            this.GN.CalculateBoundingBoxes(m_viewXY.m_RectfChartArea);
            int iLayersCount = voiMap.m_layerInfos.Length;

            // REMARK: Drawing order
            // -z order (descending)
            List<int> list = new List<int>(iLayersCount);
            // Collects the priorities of the non-null layers as the start of a selection sort.
            for (int i = 0; i < iLayersCount; i++)
            {
                if (voiMap.m_layerInfos[i] != null)
                {
                    list.Add(voiMap.m_layerInfos[i].m_iPriority);
                }
            }

            // Each pass takes the smallest remaining priority and writes the indexes of those
            // layers from the end of sortedR backward. It keeps only larger values for the next
            // pass, so every pass raises the minimum and the loop ends. For priorities [5, 1, 3]
            // the result is sortedR = [0, 2, 1]. Layers are then drawn in the order 5, 3, 1, so a
            // lower priority value is drawn later and on top. For equal priorities the lower index
            // lands at the later position.
            int iInsert = iLayersCount - 1;
            int[] sortedR = new int[iLayersCount];
            while (0 < list.Count)
            {
                int iPriority = int.MaxValue;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] < iPriority)
                        iPriority = list[i];
                }
                list.Clear();

                for (int i = 0; i < voiMap.m_layerInfos.Length; i++)
                {
                    if (voiMap.m_layerInfos[i] != null)
                    {
                        int iValue = voiMap.m_layerInfos[i].m_iPriority;
                        if (iValue == iPriority)
                        {
                            sortedR[iInsert--] = i;
                        }
                        else if (iPriority < iValue)
                        {
                            list.Add(iValue);
                        }
                    }
                }
            }

            // Walks the chosen positions in draw order and skips null or hidden layers.
            for (int k = viFirst; k <= viLast; k++)
            {
                int iSortedLayerIndex = sortedR[k];
                if (voiMap.m_layerInfos[iSortedLayerIndex] != null &&
                    voiMap.m_layerInfos[iSortedLayerIndex].m_bVisible)
                {
                    MapLayer layerInfo = voiMap.m_layerInfos[iSortedLayerIndex];

                    bool drawFill = false;
                    bool drawLine = false;
                    LineStyle lineStyle = null;

                    // Fill and line flags and the shared style come from the map options for the
                    // layer type. River and road layers never fill. They draw a line only when
                    // their m_lineDrawStyle is not Options.
                    switch(layerInfo.m_layerType)
                    {
                        case MapLayer.LayerType.Lake:
                            drawFill = voiMap.m_lakeOptions.m_bFillVisible;
                            drawLine = voiMap.m_lakeOptions.m_bShowLine;
                            lineStyle = voiMap.m_lakeOptions.m_lineStyle;
                        break;
                        case MapLayer.LayerType.Land:
                            drawFill = voiMap.m_landOptions.m_bFillVisible;
                            drawLine = voiMap.m_landOptions.m_bShowLine;
                            lineStyle = voiMap.m_landOptions.m_lineStyle;
                        break;
                        case MapLayer.LayerType.River:
                            drawFill = false;
                            drawLine = (layerInfo as LineLayer).m_lineDrawStyle != Map.DrawStyle.Options;
                            lineStyle = voiMap.m_riverOptions.m_lineStyle;
                        break;
                        case MapLayer.LayerType.Road:
                            drawFill = false;
                            drawLine = (layerInfo as LineLayer).m_lineDrawStyle != Map.DrawStyle.Options;
                            lineStyle = voiMap.m_roadOptions.m_lineStyle;
                        break;
                        case MapLayer.LayerType.Other:
                            drawFill = voiMap.m_otherOptions.m_bFillVisible;
                            drawLine = voiMap.m_otherOptions.m_bShowLine;
                            lineStyle = voiMap.m_otherOptions.m_lineStyle;
                        break;
                    }



                    // Set line color per individual style.
                    if(layerInfo is RegionLayer) {
                        if((layerInfo as RegionLayer).m_lineDrawStyle == Map.DrawStyle.Individual) {
                            lineStyle = null;
                            drawLine = true;
                        }
                    }
                    else if(layerInfo is LineLayer) {
                        if((layerInfo as LineLayer).m_lineDrawStyle == Map.DrawStyle.Individual) {
                            lineStyle = null;
                            drawLine = true;
                        }
                    }

                    // Region layer.
                    if (this.m_viewXY.m_ppGonRegions[iSortedLayerIndex] != null && this.m_viewXY.m_ppGonRegions[iSortedLayerIndex].Length > 0 && (this.m_viewXY.m_ppGonRegions[iSortedLayerIndex][0] as Region) != null)
                    {
                        for (int j = 0, loopTo1 = this.m_viewXY.m_ppGonRegions[iSortedLayerIndex].Length; j < loopTo1; j++)
                        {
                            this.PvtDrawRegion(voiMap, layerInfo, drawFill, drawLine, false, this.m_viewXY.m_ppGonRegions[iSortedLayerIndex][j] as Region);
                        }
                    }

                    // Line layer
                    else if (drawLine && this.m_viewXY.m_ppLineRegions != null && this.m_viewXY.m_ppLineRegions[iSortedLayerIndex] != null)
                    {
                        Line[] pgLines = this.m_viewXY.m_ppLineRegions[iSortedLayerIndex];
                        LineLayer layerLines = (layerInfo as LineLayer);
                        if (pgLines != null)
                        {
                            for (int i = 0, loopTo2 = pgLines.Length; i < loopTo2; i++)
                            {
                                Line pgLine = pgLines[i];
                                if (layerLines.m_lineDrawStyle == Map.DrawStyle.Individual)
                                    lineStyle = pgLine.m_lineStyle;

                                // The width multiplier is m_fLineWidthCoeff unless auto adjust is
                                // on. Auto adjust uses 18 divided by the larger of the X and Y
                                // axis ranges, clamped to 0.5 to 10. A range of 2 gives 9, a range
                                // of 1 gives 18 (clamped to 10), and a range of 100 gives 0.18
                                // (clamped to 0.5).
                                float fLineWidthMultiplier = layerLines.m_fLineWidthCoeff;
                                if (layerLines.m_bAutoAdjustLineWidth) {
                                    double yRange = voiMap.m_yAxis.m_dMaximum - voiMap.m_yAxis.m_dMinimum;
                                    double xRange = voiMap.m_xAxis.m_dMaximum - voiMap.m_xAxis.m_dMinimum;
                                    if(xRange < yRange)
                                        xRange = yRange;
                                    fLineWidthMultiplier = 18f / (float)xRange;
                                    if (fLineWidthMultiplier < 0.5f) { fLineWidthMultiplier = 0.5f; }
                                    else if (10f < fLineWidthMultiplier) { fLineWidthMultiplier = 10f; }
                                }


                                // lineStyle may be the map option object that every line of the
                                // type shares. Its width is set just for this line and restored
                                // afterwards, so scaling does not build up from line to line. A
                                // line width of 2 with multiplier 9 gives 18, which is capped to
                                // 10. A zero width falls back to the multiplier itself.
                                float fOriginalLineWidth = lineStyle.m_fWidth;
                                float fLineWidth = pgLine.m_lineStyle.m_fWidth * fLineWidthMultiplier;
                                if(fLineWidth == 0) 
                                { 
                                    fLineWidth = fLineWidthMultiplier; 
                                }
                                // client size limit
                                if (10f < fLineWidth) { fLineWidth = 10f; }
                                lineStyle.m_fWidth = fLineWidth;

                                float top = 0.0f;
                                float fSegmentHeight = 0.0f;
                                // Each point array of the line, in kilometres, is mapped to screen
                                // points with the Y segment top and height and the map X axis
                                // range. It is then drawn as its own polyline.
                                voiMap.m_yAxis.GetGraphSegmentTopAndHeight(out top, out fSegmentHeight);
                                int segments = pgLine.m_pfaPointsKm.Length;
                                for (int j = 0; j < segments; ++j) {
                                    Arction.RenderingDefinitions.PointFloat[] aPixelPts = this.m_viewXY.MapPointsToScreen(pgLine.m_pfaPointsKm[j], top, fSegmentHeight, voiMap.m_xAxis.m_dMinimum, voiMap.m_xAxis.m_dMaximum, voiMap.m_xAxis, voiMap.m_yAxis);
                                    this.GN.DrawPolyline(this.GN.CreatePolylineHandleFixedColor(aPixelPts, false, lineStyle, true), true);
                                }
                                lineStyle.m_fWidth = fOriginalLineWidth;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Paints one region: first its fill, if requested, then its outline as decided by
        /// PvtDetermineLineFormattingUsage. A region with no rings is skipped entirely.
        /// vbPaintLines and vbAreNewerRenderingEngineInUse are not read here.
        /// </summary>
        private void PvtDrawRegion(Map voiMap, MapLayer voiLayerInfo, bool vbPaintFillAreas, bool vbPaintLines, bool vbAreNewerRenderingEngineInUse, Region voiRegion)
        { 
            if (voiRegion.m_fraArea == null || voiRegion.m_fraArea.Count == 0)
                return;

            this.GN.CalculateBoundingBoxes(m_viewXY.m_RectfChartArea);
            float fTop = 0;
            float fHeight = 0;
            voiMap.m_yAxis.GetGraphSegmentTopAndHeight(out fTop, out fHeight);

            if (vbPaintFillAreas)
            {
                // With the Options draw style, the fill comes from the lake, land or other
                // options. Any other style or layer type falls back to the region's own
                // m_fillArea.
                Fill fill = null;
                // Region layer.
                switch (voiLayerInfo.m_layerType)
                {
                    case MapLayer.LayerType.Lake:
                        {
                            if (((voiLayerInfo as RegionLayer)).m_drawStyleRegion == Map.DrawStyle.Options)
                                fill = voiMap.m_lakeOptions.m_fill;
                            break;
                        }
                    case MapLayer.LayerType.Land:
                        {
                            if (((voiLayerInfo as RegionLayer)).m_drawStyleRegion == Map.DrawStyle.Options)
                                fill = voiMap.m_landOptions.m_fill;
                            break;
                        }
                    case MapLayer.LayerType.Other:
                        {
                            if (((voiLayerInfo as RegionLayer)).m_drawStyleRegion == Map.DrawStyle.Options)
                                fill = voiMap.m_otherOptions.m_fill;
                            break;
                        }
                }
                if (fill == null)
                    fill = voiRegion.m_fillArea;

                // Works out the page extent used for the margin clip strips. With HD set, the
                // paper size is used and swapped for landscape, with the offsets taken from
                // -MD.Left and -MD.Top. Without HD, the strips start at the plot margins, as the
                // remark says.
                this.GN.ResetClipRect();
                float fLeftMargin = -this.MD.Left;
                float fTopMargin = -this.MD.Top;
                float fWidth = this.au;
                float fPageHeight = this.at;
                if (this.HD != null) {
                    fWidth = this.HD.PaperSize.Width;
                    fPageHeight = this.HD.PaperSize.Height;
                    if (this.HD.Landscape) {
                        float swap = fWidth;
                        fWidth = fPageHeight;
                        fPageHeight = swap;
                    }
                } else {
                    // REMARK: For preview draw only we make the clip rectangle larger than view port and
                    // only margins are protected.
                    fLeftMargin = m_viewXY.m_iMarginLeft;
                    fTopMargin = m_viewXY.m_iMarginTop;
                }
                // Four strips, top, bottom, left and right, are built as white polygon handles.
                // They later join the ring handles in lstClip.
                System.Drawing.RectangleF oTopRect = new System.Drawing.RectangleF(fLeftMargin, fTopMargin, fWidth, -fTopMargin+m_viewXY.m_iMarginTop+1);
                System.Drawing.RectangleF oBodtomRect = new System.Drawing.RectangleF(fLeftMargin, this.at - m_viewXY.m_iMarginBottom - 1, fWidth, fPageHeight + fTopMargin - m_viewXY.m_iMarginBottom + 1);
                System.Drawing.RectangleF oLeftRect = new System.Drawing.RectangleF(fLeftMargin, fTopMargin, -fLeftMargin+m_viewXY.m_iMarginLeft + 1, fPageHeight);
                System.Drawing.RectangleF oRightRect = new System.Drawing.RectangleF(this.au - m_viewXY.m_iMarginRight - 1, fTopMargin, fWidth + fLeftMargin - m_viewXY.m_iMarginRight + 1, fPageHeight);

                List<global::A.CL> lstClip = new List<global::A.CL>();
                lstClip.Add(this.GN.CreatePolygonHandle(oTopRect, 0d, System.Drawing.Color.White, System.Drawing.Color.White, 0d));
                lstClip.Add(this.GN.CreatePolygonHandle(oBodtomRect, 0d, System.Drawing.Color.White, System.Drawing.Color.White, 0d));
                lstClip.Add(this.GN.CreatePolygonHandle(oLeftRect, 0d, System.Drawing.Color.White, System.Drawing.Color.White, 0d));
                lstClip.Add(this.GN.CreatePolygonHandle(oRightRect, 0d, System.Drawing.Color.White, System.Drawing.Color.White, 0d));

                // Fill for skipping clipping rect.
                Fill skipClippingRectFill = new Fill(null);
                skipClippingRectFill.m_color = System.Drawing.Color.White;
                skipClippingRectFill.m_enumStyle = RectFillStyle.ColorOnly;

                // Every ring becomes a polygon handle. Rings whose m_VisibleRingsForFillRule entry
                // is false are filled at once. The rest are kept as clip shapes, so the final fill
                // covers the region without them. With a full license, every handle is also
                // collected for the brush pass.
                int regionCount = voiRegion.m_fraArea.Count;
                global::A.CL hFillHandle = null;
                List<global::A.CL> hFillHandles = new List<global::A.CL>(regionCount);
                for (int i = 0; i < regionCount; i++)
                {
                    hFillHandle = this.PvtCreateFillHandle2(voiRegion.m_fraArea[i], skipClippingRectFill);
                    if (this.FN.m_enumLicenseState == global::A.ZK.FullLicense) 
                        hFillHandles.Add(hFillHandle);
                    if (!voiRegion.m_VisibleRingsForFillRule[i])
                    {
                        this.GN.FillPolygon(hFillHandle);
                    }
                    else
                    {
                        lstClip.Add(hFillHandle);
                    }
                }

                // With a full license, one solid brush in the region fill color is shared by all
                // collected handles, and each handle is drawn. The clip list is not used on this
                // path.
                if (this.FN.m_enumLicenseState == global::A.ZK.FullLicense) {
                    this.GN.SetClipRect();
                    System.Drawing.Brush brush = hFillHandle.m_brushStyleHandle = new System.Drawing.SolidBrush(voiRegion.m_fillArea.m_color);
                    foreach (global::A.CL h in hFillHandles) {
                        h.m_brushStyleHandle = brush;
                        this.GN.DrawPolyline(h, true);
                    }
                }
                else
                {
                    // Otherwise each clip shape is passed to ResetClipping. The fill is then
                    // painted over the region's draw bounding box, so only the area left open by
                    // the clip shapes gets the fill.
                    int clipCount = lstClip.Count;
                    for (int i = 0; i < clipCount; i++)
                    {
                        this.GN.ResetClipping(lstClip[i]);
                    }
                    this.GN.SetClipRect();
                    System.Drawing.Rectangle oChartClip = new System.Drawing.Rectangle(voiRegion.DrawMinX,
                                                                                        voiRegion.DrawMinY,
                                                                                         voiRegion.DrawMaxX - voiRegion.DrawMinX,
                                                                                         voiRegion.DrawMaxY - voiRegion.DrawMinY);

                    // REMARK: No point to execute if draw rectangle has no area.
                    if (0 < oChartClip.Width && 0 < oChartClip.Height)
                    {
                        this.PvtDrawFillInChartRect(oChartClip, fill, false);
                        this.GN.ResetClipRect();
                    }
                }
                // The chart-area bounding box is set again because the clip and fill steps above
                // changed it.
                skipClippingRectFill.Dispose();
                this.GN.CalculateBoundingBoxes(m_viewXY.m_RectfChartArea);
            }

            bool drawLine = false;
            LineStyle lineStyle = null;
            // Whether to outline, and with which style, is decided separately from the fill flags
            // passed in. Outlines are drawn only for RegionLayer layers, one polyline per ring.
            this.PvtDetermineLineFormattingUsage(voiMap, voiRegion, voiLayerInfo, ref drawLine, ref lineStyle);

            if (drawLine)
            {
                if (!(voiLayerInfo is RegionLayer))
                    return;
                for (int j = 0, loopTo1 = voiRegion.m_fraArea.Count; j < loopTo1; j++)
                    this.GN.DrawPolyline(this.GN.CreatePolylineHandleFixedColor(voiRegion.m_fraArea[j], false, lineStyle, true), true);
            }
        }

        /// <summary>
        /// Draws the city markers and labels only when the X axis being rendered is the map's own X
        /// axis. The call returns earlier when the map type is Other or the draw optimization is
        /// not Normal, and m_iRenderIntensitySeriesBeforeLayerIndex is -1.
        /// </summary>
        private void PvtPrivateDetermineIfVisiblePortRectangleHasChanged(AxisX voAxisXCurrentlyBeingRendered)
        {
            Map map = this.m_viewXY.m_map;
            if (map.m_mapType == Map.MapType.Other || map.m_drawOptimization != Map.DrawOptimization.Normal)
            {
                if (map.m_iRenderIntensitySeriesBeforeLayerIndex == -1)
                {
                    return;
                }
            }

            if (object.ReferenceEquals(map.m_xAxis, voAxisXCurrentlyBeingRendered))
            {
                this.PvtDrawCityLabels(map);
            }
        }

        /// <summary>
        /// Draws one marker batch per population category, then the city labels. NL, OL, PL and QL
        /// are parallel lists indexed by label, holding the draw item, rectangle, angle and shadow
        /// source. Shadows are always submitted before labels so the text draws over them.
        /// </summary>
        private void PvtDrawCityLabels(Map voiMap)
        {
            this.GN.CalculateBoundingBoxes(m_viewXY.m_RectfChartArea);

            // With no city point lists, no category markers are drawn, but labels still are.
            int iNeedToConsider = this.m_viewXY.m_map.m_cityOptions.m_listPopulationCategories.Count;
            if (this.m_viewXY.m_map.m_ppCityPoints == null)
                iNeedToConsider = 0;

            for (int iPopulationCategory = 0; iPopulationCategory < iNeedToConsider; iPopulationCategory++)
            {
                global::A.CL oCityHandle = this.GN.CreatePointsListHandle(this.m_viewXY.m_map.m_ppCityPoints[iPopulationCategory].ToArray(), ExtensionsClass.SC(this.m_viewXY.m_map.m_cityOptions.m_listPopulationCategories[iPopulationCategory].m_pointStyle), Arction.RenderingDefinitions.PointColoringTarget.AutoColor, null);
                this.GN.DrawPolyline(oCityHandle, true);
            }

            int iCityLabelCount = this.NL.Count;
            if (voiMap.m_bOverlapLabels == false)
            {
                // When ML is set, the accepted label and shadow lists are rebuilt greedily. Each
                // label, in list order, is kept only if its rotated rectangle hits none of the
                // labels kept so far. For labels A, B and C, where B overlaps A and C overlaps
                // only B, A and C are kept. When ML is not set, the lists from an earlier rebuild
                // are drawn again as they are.
                if (this.ML)
                {
                    voiMap.m_listBatchTextDrawItems_CityLabels = new List<Arction.RenderingDefinitions.BatchTextDrawItem>(iCityLabelCount);
                    voiMap.m_listBatchTextDrawItems_CityShadows = new List<Arction.RenderingDefinitions.BatchTextDrawItem>(iCityLabelCount * 8);

                    List<System.Drawing.RectangleF> labelPushback = new List<System.Drawing.RectangleF>(iCityLabelCount);
                    List<double> labelAnglePushback = new List<double>(iCityLabelCount);
                    int pushBackSize = 0;
                    for (int i = 0; i < iCityLabelCount; i++)
                    {
                        Arction.RenderingDefinitions.BatchTextDrawItem cityLabel = this.NL[i];
                        System.Drawing.RectangleF cityLabelrect = this.OL[i];
                        double cityLabelAngle = this.PL[i];
                        bool overlaps = false;
                        for (int pushBackCounter = 0; pushBackCounter < pushBackSize; pushBackCounter++)
                        {
                            System.Drawing.RectangleF existingRect = labelPushback[pushBackCounter];
                            double existingAngle = labelAnglePushback[pushBackCounter];
                            
                            if (MathRoutines.IntersectTest(existingRect, existingAngle, cityLabelrect, cityLabelAngle))
                            {
                                overlaps = true;
                                break;
                            }
                        }
                        if (!overlaps)
                        {
                            voiMap.m_listBatchTextDrawItems_CityLabels.Add(cityLabel);
                            labelPushback.Add(cityLabelrect);
                            labelAnglePushback.Add(cityLabelAngle);
                            voiMap.m_listBatchTextDrawItems_CityShadows.AddRange(this.QL[i].GetTextShadows(cityLabel));
                            pushBackSize++;
                        }
                    }
                }

                // If the lists have never been built, no labels are drawn in this mode. Each kept
                // label reserves room for eight shadow items.
                if (voiMap.m_listBatchTextDrawItems_CityShadows != null)
                {
                    int cityShadowCount = voiMap.m_listBatchTextDrawItems_CityShadows.Count;
                    if (cityShadowCount > 0)
                    {
                        this.GN.BatchProcessMultipleTextItems(voiMap.m_listBatchTextDrawItems_CityShadows);
                    }
                    this.GN.BatchProcessMultipleTextItems(voiMap.m_listBatchTextDrawItems_CityLabels);
                }
            }
            else
            {
                // In overlap mode every label and all of its shadows are drawn, with no filtering
                // and no caching.
                List<Arction.RenderingDefinitions.BatchTextDrawItem> listShadows = new List<Arction.RenderingDefinitions.BatchTextDrawItem>(iCityLabelCount * 8);
                for (int iCityLabelCounter = 0; iCityLabelCounter < iCityLabelCount; iCityLabelCounter++)
                {
                    Arction.RenderingDefinitions.BatchTextDrawItem cityLabel = this.NL[iCityLabelCounter];
                    listShadows.AddRange(this.QL[iCityLabelCounter].GetTextShadows(cityLabel));
                }
                
                if (0 < listShadows.Count)
                    this.GN.BatchProcessMultipleTextItems(listShadows);
                this.GN.BatchProcessMultipleTextItems(this.NL);
            }

        }

        /// <summary>
        /// Draws the visible main title: first its box and border, then its shadows and text in one
        /// batch. UD holds the text anchor and alignment. On the first call it comes from
        /// PvtCreateUserSetMainTitleTransferables; after that it is replaced by oText, which copies
        /// the same point and alignments, so later calls reuse that placement.
        /// </summary>
        private void PvtDrawTitle(Views.ViewBase voView)
        {
            if (this.m_title != null)
            {
                if (this.m_title.m_bVisible == true)
                {
                    global::A.QD oText = new global::A.QD();
                    if (this.UD == null)
                        this.UD = this.PvtCreateUserSetMainTitleTransferables(voView);
                    oText.m_pnRenderTo = new Arction.RenderingDefinitions.PointFloat(this.UD.m_pnRenderTo.X, this.UD.m_pnRenderTo.Y);
                    oText.m_eAlignmentHorizontal = this.UD.m_eAlignmentHorizontal;
                    oText.m_eAlignmentVertical = this.UD.m_eAlignmentVertical;
                    List<Arction.RenderingDefinitions.BatchTextDrawItem> batchList = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
                    System.Drawing.Font oFontOrig = this.m_title.m_font;
                    // The text is drawn with a font at 90 percent of the title font size, and the
                    // title rectangle is measured with that font.
                    System.Drawing.Font oFont = new System.Drawing.Font(oFontOrig.FontFamily, oFontOrig.Size * 0.9f, oFontOrig.Style);
                    // The stored title rectangle is swapped for the measured one while drawing and
                    // put back at the end, so drawing does not change it.
                    System.Drawing.RectangleF oRectfOrigRect = this.m_title.m_rectfTitleRect;
                    this.m_title.m_rectfTitleRect = (System.Drawing.RectangleF)this.BG.Invoke(this.m_title.m_strTitleText, oFont);
                    Arction.RenderingDefinitions.BatchTextDrawItem oDraw = new Arction.RenderingDefinitions.BatchTextDrawItem(this.m_title, this.m_title, this.m_title.m_strTitleText, this.UD.m_pnRenderTo, oFont, this.m_title.m_color, this.UD.m_eAlignmentHorizontal, this.UD.m_eAlignmentVertical, this.m_title.m_dAngle, ref this.m_title.m_rectfTitleRect);
                    oDraw.m_rectFTextMeasured = (System.Drawing.RectangleF)this.BG.Invoke(this.m_title.m_strTitleText, oFont);

                    PointFloat suggestedCanvasBottomLeftCandidate = this.CalculateDockedCanvasSizeWithoutMainTitle(oDraw, this.BG);

                    // The box is centered on the point returned by
                    // CalculateDockedCanvasSizeWithoutMainTitle. For example, a 200 x 30 rectangle
                    // at point (400, 20) gives a box at (300, 5, 200, 30), drawn with the title
                    // angle, fill and border.
                    System.Drawing.RectangleF rectTemp = new System.Drawing.RectangleF(suggestedCanvasBottomLeftCandidate.X - this.m_title.m_rectfTitleRect.Width / 2f, suggestedCanvasBottomLeftCandidate.Y -
        this.m_title.m_rectfTitleRect.Height / 2f,
        this.m_title.m_rectfTitleRect.Width,
        this.m_title.m_rectfTitleRect.Height);
                    this.PvtDrawRectangleImpl(rectTemp, new PointFloat(0.5f, 0.5f), this.m_title.m_fill, false, System.Drawing.RectangleF.Empty, this.m_title.m_dAngle, this.m_title.m_border.m_style, this.m_title.m_border.m_fWidth, this.m_title.m_border.m_color1, this.m_title.m_border.m_color2);
                    batchList.AddRange(this.m_title.m_shadow.GetTextShadows(oDraw));

                    batchList.Add(oDraw);
                    this.GN.BatchProcessMultipleTextItems(batchList);
                    this.m_title.m_rectfTitleRect = oRectfOrigRect;

                    this.UD = oText;
                }
            }
        }
        #endregion
        #region View mgmt

        /// <summary>
        /// Paints the map layers below the intensity insertion point, then draws the intensity
        /// series of each X axis, then paints the layers above. Any missing view, GN, graphics,
        /// axis list, map or map axis sets ML and returns without drawing. A map of type Other
        /// returns at once and leaves ML unchanged.
        /// </summary>
        private void PvtLCU_BeforeBitmapLayerRenderIntensitySeries(bool vbMapLayersAvailable)
        {
            if (this.m_viewXY == null)
            {
                this.ML = true;
                return;
            }

            if (this.GN == null || this.GN.GDIGraphics == null)
            {
                this.ML = true;
                return;
            }


            if (this.m_viewXY.m_listXAxes == null)
            {
                this.ML = true;
                return;
            }
            if (this.m_viewXY.m_listYAxes == null)
            {
                this.ML = true;
                return;
            }
            Map map = this.m_viewXY.m_map;
            if (map == null)
            {
                this.ML = true;
                return;
            }
            if (map.m_mapType == Map.MapType.Other)
            {
                return;
            }
            bool bLayersRebuilt = false;
            // When layers do not exist yet they are built once here. When they already exist, the
            // rebuild at the !bLayersRebuilt check runs instead, so this path always works on
            // freshly built layers.
            if (map.m_layerInfos == null)
            {
                this.ML = true;
                bLayersRebuilt = true;
                this.PvtRebuildMapLayers();
            }
            if (map.m_layerInfos == null)
            {
                this.ML = true;
                return;
            }
            if (map.m_xAxis == null)
            {
                this.ML = true;
                return;
            }

            if (map.m_yAxis == null)
            {
                this.ML = true;
                return;
            }
            if (!bLayersRebuilt)
            {
                this.ML = true;
                this.PvtRebuildMapLayers();
            }
            int iIntensitySeriesIndex = map.m_iRenderIntensitySeriesBeforeLayerIndex;
            bool areMapLayersAndAxesAvailable2 = (map.m_mapType != Map.MapType.Other) && (map.m_layerInfos != null);
            if (areMapLayersAndAxesAvailable2)
            {
                this.GN.CalculateBoundingBoxes(m_viewXY.m_RectfChartArea);
                // Sorted positions 0 to m_iRenderIntensitySeriesBeforeLayerIndex - 1 are painted
                // before the intensity series. An index of 0 paints nothing at this stage.
                this.PvtPaintLayers(map, 0, iIntensitySeriesIndex - 1);
                this.GN.CalculateBoundingBoxes(m_viewXY.m_RectfChartArea);

                // au and at are set to AD and ZC, with WB and XB following them. View segments and
                // graph segment info are recomputed and the layers rebuilt under those values. The
                // stored au and at are then put back and segments recomputed, so the rest of the
                // frame uses the original values.
                int iWidthStore = this.au;
                int iHeightStore = this.at;

                // #################################################################################
                // MAP CHART - RECALCULATE TRANSFORMATION MATRIX
                // #################################################################################
                this.au = this.AD;
                this.at = this.ZC;
                this.WB = this.au;
                this.XB = this.at;
                this.m_viewXY.m_map_TransposedAxes = ExtensionsClass.RC(this.m_viewXY.UpdateViewSegments());
                this.m_viewXY.m_graphSegmentContainer = this.m_viewXY.GetGraphSegmentInfo();

                this.ML = true;
                this.PvtRebuildMapLayers();
                // #################################################################################
                // MAP CHART - RESTORE STUFF
                // #################################################################################
                // MAP CHART - RESTORE VIEW PORT SIZE
                this.au = iWidthStore;
                this.at = iHeightStore;
                this.WB = this.au;
                this.XB = this.at;
                // MAP CHART - RESTORE ORIGINAL TRANSFORMATION MATRIX
                this.m_viewXY.m_map_TransposedAxes = ExtensionsClass.RC(this.m_viewXY.UpdateViewSegments());
                this.m_viewXY.m_graphSegmentContainer = this.m_viewXY.GetGraphSegmentInfo();
            }

            if (this.m_viewXY.m_listXAxes != null)
            {
                System.Collections.Generic.IList<AxisX> xAxes = this.m_viewXY.m_listXAxes;
                foreach (AxisX Axis in xAxes ?? global::A.FB<AxisX>.A)
                {
                    // A sweeping axis needs a split draw once the scroll position passes into the
                    // gap at the end of the range. With minimum 0, maximum 100 and a 10 percent
                    // gap, the gap is 10. A scroll position of 95 is above 90, so mode 2 is used.
                    if (Axis.m_enumScrollMode == XAxisScrollMode.Sweeping)
                    {
                        int viIsNewScrollingMode = 1;
                        double vdRange = Axis.m_dMaximum - Axis.m_dMinimum;
                        double vdSweepGap = (Axis.m_dSweepingGapPercents * vdRange) / 100.0;
                        if (Axis.m_dScrollPos > (Axis.m_dMaximum - vdSweepGap))
                        {
                            viIsNewScrollingMode = 2;
                        }
                        // Mode 1 draws the intensity series once across the whole chart area, then
                        // passes GDIRectFEmpty to CalculateBoundingBoxes.
                        if (viIsNewScrollingMode == 1)
                        {
                            Axis.m_rectGraphRelative = this.m_viewXY.m_RectfChartArea;
                            this.GN.CalculateBoundingBoxes(Axis.m_rectGraphRelative);
                            this.PvtDrawCurrentAxisXIntensity(Axis, Axis.m_dMinimum, Axis.m_dMaximum, 0, Axis.m_dMinimum, viIsNewScrollingMode, vbMapLayersAvailable);
                            this.GN.CalculateBoundingBoxes(this.GDIRectFEmpty);
                        }
                        else
                        {

                            // Calculate new gap coordinates.
                            double vdXStart = (Axis.m_dScrollPos - vdRange) + vdSweepGap;
                            Axis.m_rectGraphRelative.X = MathRoutines.RoundToInt(Axis.ValueToCoord(vdXStart, true));
                            Axis.m_rectGraphRelative.Y = this.m_viewXY.m_RectfChartArea.Y;
                            Axis.m_rectGraphRelative.Height = this.m_viewXY.m_RectfChartArea.Height;
                            Axis.m_rectGraphRelative.Width = this.au - this.m_viewXY.m_iMarginRight - Axis.m_rectGraphRelative.X - 1;
                            if(0 < Axis.m_rectGraphRelative.Width) {
                                this.GN.CalculateBoundingBoxes(Axis.m_rectGraphRelative);
                                this.PvtDrawCurrentAxisXIntensity(Axis, Axis.m_dMinimum, Axis.m_dMaximum, 0, vdXStart, viIsNewScrollingMode, vbMapLayersAvailable);
                                Axis.m_rectGraphRelative.Y = 0;
                                Axis.m_rectGraphRelative.Height = this.at;
                                Axis.m_rectGraphRelative.Width = this.au - Axis.m_rectGraphRelative.X;
                                this.GN.CalculateBoundingBoxes(this.GDIRectFEmpty);
                            } 

                            // Mode 2, second pass: it draws the wrapped part with the axis range
                            // shifted up by one range, clipped from the chart-area left edge to
                            // the coordinate of scrollPos - range. If that end plus a gap-sized
                            // border would pass the right margin, the clip start moves right by
                            // the excess. It is drawn only when the width is positive.
                            System.Drawing.Rectangle oRect1 = System.Drawing.Rectangle.Round(this.m_viewXY.m_RectfChartArea);
                            Axis.m_rectScrollClipSweep.X = oRect1.X;
                            Axis.m_rectScrollClipSweep.Y = oRect1.Y;
                            Axis.m_rectScrollClipSweep.Height = oRect1.Height;
                            int viClipEnd = MathRoutines.RoundToInt(Axis.ValueToCoord(Axis.m_dScrollPos - vdRange, true));
                            int viBorder = MathRoutines.RoundToInt((this.au - this.m_viewXY.m_iMarginLeft - this.m_viewXY.m_iMarginRight) * Axis.m_dSweepingGapPercents / 100.0);
                            if ((viClipEnd + viBorder) > (this.au - this.m_viewXY.m_iMarginRight))
                            {
                                Axis.m_rectScrollClipSweep.X += (viClipEnd + viBorder) - (this.au - this.m_viewXY.m_iMarginRight);
                            }
                            Axis.m_rectScrollClipSweep.Width = viClipEnd - Axis.m_rectScrollClipSweep.X;

                            if(0 < Axis.m_rectScrollClipSweep.Width) { 
                                this.GN.CalculateBoundingBoxes(Axis.m_rectScrollClipSweep);
                                this.PvtDrawCurrentAxisXIntensity(Axis, Axis.m_dMinimum + vdRange, Axis.m_dMaximum + vdRange, 1, Axis.m_dMinimum + vdRange, viIsNewScrollingMode, vbMapLayersAvailable);
                                Axis.m_rectScrollClipSweep.Height = this.at;
                                this.GN.CalculateBoundingBoxes(this.GDIRectFEmpty);
                            }
                        }
                    }
                    else
                    {
                        // Non-sweeping axes get one pass over the chart area with the axis's own
                        // range.
                        Axis.m_rectGraphRelative = this.m_viewXY.m_RectfChartArea;
                        this.GN.CalculateBoundingBoxes(Axis.m_rectGraphRelative);
                        this.PvtDrawCurrentAxisXIntensity(Axis, Axis.m_dMinimum, Axis.m_dMaximum, 0, Axis.m_dMinimum, 1, vbMapLayersAvailable);
                        this.GN.CalculateBoundingBoxes(this.GDIRectFEmpty);
                    }
                }
            }
            // The layers are rebuilt again, and sorted positions from the insertion index up to
            // the last layer are painted over the intensity series.
            if (areMapLayersAndAxesAvailable2)
            {
                this.GN.CalculateBoundingBoxes(m_viewXY.m_RectfChartArea);
                this.ML = true;
                this.PvtRebuildMapLayers();
                this.PvtPaintLayers(map, iIntensitySeriesIndex, map.m_layerInfos.Length - 1);
            }
        }

        /// <summary>
        /// Places and plots the series title labels only when auto placement is on and at least one
        /// label exists. Any exception from CalculateLocations is caught and ignored, and the
        /// labels are then plotted with their locations as they stand. The rectangle from
        /// GetChipRect is saved first and handed back to CalculateBoundingBoxes after plotting, so
        /// the caller's setting is restored.
        /// </summary>
        private void PvtPrivatePlotAutoLabels()
        {
            if (this.m_viewXY.m_autoLabelLocator.m_bEnableSeriesTitleAutoPlacement && 0 < this.m_viewXY.m_autoLabelLocator.m_listLabels.Count)
            {
                try
                {
                    this.m_viewXY.m_autoLabelLocator.CalculateLocations();
                }
                catch (Exception)
                {
                }
                System.Drawing.RectangleF rectfClip = this.GN.GetChipRect();
                this.GN.CalculateBoundingBoxes(m_viewXY.m_RectfChartArea);
                this.m_viewXY.m_autoLabelLocator.PvtPlotLabels();
                this.GN.CalculateBoundingBoxes(rectfClip);
            }
        }
        #endregion
    }
}
