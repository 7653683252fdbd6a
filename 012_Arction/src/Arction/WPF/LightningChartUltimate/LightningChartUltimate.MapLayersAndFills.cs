/*
 * Renders the map and graph-area parts of the XY view through the renderer m_rd: map layers in
 * priority order, background images placed by longitude and latitude, region fills and outlines
 * with mouse-over highlighting, map labels with optional overlap culling, the graph background and
 * border, and rectangle fills with bitmaps and borders for shapes and event markers. GMC sorts the
 * layers into a draw order and then either hands each region to IMC or draws feature lines itself.
 * IMC and LMC reach the fill code through NMC, while OMC calls TWC directly. Each clip rectangle
 * read with TG is written back with SG after drawing. Each cached texture in a TT field is rebuilt
 * through JH when it is null or when QH returns true for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

using SharpDX;
using SharpDX.Direct3D9;
using SharpDX.Direct3D;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Forms;
using Arction.WPF.LightningChartUltimate.Views.RadarView;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.Series;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using Arction.WPF.LightningChartUltimate.Views;
using Arction.WPF.LightningChartUltimate.Views.Tabular;
using Arction.WPF.LightningChartUltimate.Maps;

namespace Arction.WPF.LightningChartUltimate
{
    public sealed partial class LightningChartUltimate : ContentControl, IChartNode
    {      
        #region Methods       
        /// <summary>
        /// Draw map.
        /// </summary>
        /// <param name="map"></param>
        /// <param name="firstLayer"></param>
        /// <param name="lastLayer"></param>
        private void GMC(Map map, int firstLayer, int lastLayer)
        {
            // Nothing is drawn for an empty range (lastLayer below firstLayer), without an XY
            // view, or when the view's LFB is null. The region arrays for every layer are read
            // from LFB by layer index further down.
            if (lastLayer < firstLayer)
            {
                return;
            }

            if (m_viewXY == null)
            {
                return;
            }

            if (m_viewXY.LFB == null)
            {
                return;
            }

            // Gathers the priority of every non-null entry. This list holds the priorities that
            // still need a place in the draw order, and null entries get no slot.
            int mapLen = map.BI.Length;

            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>(mapLen);

            int count;
            for (count = 0; count < mapLen; count++)
            {
                if (map.BI[count] != null)
                {
                    list.Add(map.BI[count].m_iPriority);
                }
            }

            // layerOrder is filled from its last slot downward. Each pass finds the smallest
            // remaining priority, writes every entry with that priority into the next lower slot,
            // and keeps only strictly larger priorities for the next pass, so the loop ends once
            // the largest priority is placed. Example: priorities {3, 1, 3} give layerOrder[2] = 1
            // and list {3, 3} on pass one; pass two writes entry 0 to slot 1 and entry 2 to slot
            // 0. Higher priorities therefore land at lower slots.
            int orderIndex = mapLen - 1;
            int[] layerOrder = new int[mapLen];

            while (0 < list.Count)
            {
                int minVal = int.MaxValue;

                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] < minVal)
                    {
                        minVal = list[i];
                    }
                }

                list.Clear();

                for (int j = 0; j < map.BI.Length; j++)
                {
                    if (map.BI[j] != null)
                    {
                        int layerPriority = map.BI[j].m_iPriority;
                        // Equal priorities are written in ascending entry order into descending
                        // slots, so among ties the later entry gets the lower slot, as entries 0
                        // and 2 show in the example above.
                        if (layerPriority == minVal)
                        {
                            layerOrder[orderIndex--] = j;
                        }
                        else if (minVal < layerPriority)
                        {
                            list.Add(layerPriority);
                        }
                    }
                }
            }

            // firstLayer and lastLayer index the sorted layerOrder, not positions in map.BI. Both
            // must lie within 0 to mapLen - 1 because layerOrder has exactly mapLen slots.
            for (int x = firstLayer; x <= lastLayer; x++) //Draw map layers.
            {

                int layerIndex = layerOrder[x];
                
                if (map.BI[layerIndex] != null)
                {
                    if (map.BI[layerIndex].m_bVisible == true)
                    {
                        MapLayer layer = map.BI[layerIndex];

                        bool bFillVisible = false;
                        bool bLineVisible = false;
                        LineStyle lineStyle = null;

                        // Picks fill visibility, line visibility and the shared line style from
                        // the per-type options. River and Road layers never get a fill here, and
                        // their line visibility comes from the layer's own draw style being other
                        // than Off rather than from an options flag.
                        switch (layer.m_layerType)
                        {
                            case MapLayer.LayerType.Lake:
                                bFillVisible = map.m_lakeOptions.m_bFillVisible;
                                bLineVisible = map.m_lakeOptions.m_bShowLine;
                                lineStyle = map.m_lakeOptions.m_lineStyle;
                                break;
                            case MapLayer.LayerType.Land:
                                bFillVisible = map.m_landOptions.m_bFillVisible;
                                bLineVisible = map.m_landOptions.m_bShowLine;
                                lineStyle = map.m_landOptions.m_lineStyle;
                                break;
                            case MapLayer.LayerType.River:
                                bLineVisible = (((layer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off) ? true : false);
                                lineStyle = map.m_riverOptions.m_lineStyle;
                                break;
                            case MapLayer.LayerType.Road:
                                bLineVisible = (((layer as LineLayer).m_lineDrawStyle != Map.DrawStyle.Off) ? true : false);
                                lineStyle = map.m_roadOptions.m_lineStyle;
                                break;
                            case MapLayer.LayerType.Other:
                                bFillVisible = map.m_otherOptions.m_bFillVisible;
                                bLineVisible = map.m_otherOptions.m_bShowLine;
                                lineStyle = map.m_otherOptions.m_lineStyle;
                                break;
                        }

                        // With the Individual draw style the shared line style is dropped and
                        // lines are forced visible, whatever the options said. Each item's own
                        // style is used later, for example line.m_lineStyle for feature lines.
                        if (layer is RegionLayer)
                        {
                            var regionLayer = layer as RegionLayer;
                            if (regionLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
                            {
                                lineStyle = null;
                                bLineVisible = true;
                            }
                        }
                        else if (layer is LineLayer)
                        {
                            var lineLayer = layer as LineLayer;
                            if (lineLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
                            {
                                lineStyle = null;
                                bLineVisible = true;
                            }
                        }

                        // The layer's items come from LFB by layer index. When the first item is a
                        // Region, every item is cast to Region and sent to IMC with highlightFill
                        // false. Otherwise, if lines are visible and MFB holds this layer, its
                        // feature lines are drawn here.
                        MapItem[] mapItems = m_viewXY.LFB[layerIndex];
                        if (mapItems != null && 0 < mapItems.Length && mapItems[0] is Region)
                        {
                            for (int regionCnt = 0, mapItemsLen = mapItems.Length; regionCnt < mapItemsLen; regionCnt++)
                            {
                                IMC(map, layer, bFillVisible, bLineVisible, false, mapItems[regionCnt] as Region);
                            }
                        }
                        else if (bLineVisible && m_viewXY.MFB != null && m_viewXY.MFB[layerIndex] != null)
                        {
                            // Feature layer.
                            Line[] lines = m_viewXY.MFB[layerIndex];
                            LineLayer lineLayer = layer as LineLayer;
                            if(lines != null)
                            {
                                // The value of m_rd.FC is saved before any DG call and passed back
                                // to DG after the last line, so the per-style settings below do
                                // not carry over to later layers.
                                bool bLineAA = this.m_rd.FC;
                                // With a shared style, DG is set once for all lines from whether
                                // that style asks for Normal antialiasing. With the Individual
                                // style it is set again for each line from that line's own style.
                                if(lineStyle != null)
                                {
                                    this.m_rd.DG(lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
                                }

                                int linesLen = lines.Length;

                                for (int lineCnt = 0; lineCnt < linesLen; lineCnt++)
                                {
                                    var line = lines[lineCnt];
                                    // Lines whose UKB is null are skipped; otherwise each element
                                    // of UKB is passed to WI in order.
                                    if (line.UKB != null)
                                    {
                                        if (lineLayer.m_lineDrawStyle == Map.DrawStyle.Individual)
                                        {
                                            lineStyle = line.m_lineStyle;
                                            this.m_rd.DG(lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
                                        }

                                        for (int countLineGroup = line.UKB.Length, l = 0; l < countLineGroup; l++)
                                        {
                                            m_rd.WI(line.UKB[l]);
                                        }                                                            
                                    }
                                }

                                this.m_rd.DG(bLineAA);
                            }                                                
                        }
                    }//if (layer.m_bVisible == true)
                }//if (map.BI[layerIndex] != null)
            }
        }

        private void HMC(Map map)
        {
            // Returns when there is no map, when map.AJ or map.ZI is null, or when there are no
            // background items. AJ converts the longitudes and ZI the latitudes further down.
            if (map == null)
            {
                return;
            }

            if (map.AJ == null || map.ZI == null || null == map.m_listBackground || map.m_listBackground.Count < 1)
            {
                return;
            }

            AxisX axisX = map.AJ;

            for (int i = 0, count = map.m_listBackground.Count; i < count; i++)
            {
                MapBackground item = map.m_listBackground[i];

                if (item != null)
                {
                    if (item.m_bVisible == false)
                    {
                        continue;
                    }

                    // The texture in TT is tied to the reversal flags it was last built with, kept
                    // in YGB (for ZI) and ZGB (for AJ). When either axis's m_bReversed differs
                    // from them, the old texture is disposed and cleared so the block below builds
                    // a new one.
                    if ((map.ZI.m_bReversed != item.YGB) || (map.AJ.m_bReversed != item.ZGB))
                    {
                        if (item.TT != null)
                        {
                            item.TT.Dispose();
                        }
                        item.TT = null;
                    }

                    // A new texture is built when none exists or when QH returns true for the
                    // current one. The source image depends on which axes are reversed: neither
                    // uses m_image, ZI alone uses VGB, AJ alone uses WGB, and both use XGB. Each
                    // of these is first generated by TFD, UFD or VFD respectively when it is still
                    // null.
                    if (item.TT == null || this.m_rd.QH(item.TT))
                    {
                        if ((!map.ZI.m_bReversed) && (!map.AJ.m_bReversed))
                        {
                            item.TT = this.m_rd.JH(item.m_image, item.m_btImageAlpha, false);
                        }
                        else if ((map.ZI.m_bReversed) && (!map.AJ.m_bReversed))
                        {
                            if (item.VGB == null)
                            {
                                item.TFD();
                            }
                            item.TT = this.m_rd.JH(item.VGB, item.m_btImageAlpha, false);
                        }
                        else if ((!map.ZI.m_bReversed) && (map.AJ.m_bReversed))
                        {
                            if (item.WGB == null)
                            {
                                item.UFD();
                            }
                            item.TT = this.m_rd.JH(item.WGB, item.m_btImageAlpha, false);
                        }
                        else if ((map.ZI.m_bReversed) && (map.AJ.m_bReversed))
                        {
                            if (item.XGB == null)
                            {
                                item.VFD();
                            }
                            item.TT = this.m_rd.JH(item.XGB, item.m_btImageAlpha, false);
                        }
                    }

                    // The flags are stored after every visible item, whether or not it was
                    // rebuilt, so the next call compares against the current axis state.
                    item.YGB = map.ZI.m_bReversed;
                    item.ZGB = map.AJ.m_bReversed;

                    System.Drawing.RectangleF target = new System.Drawing.RectangleF();

                    // Converts the item's longitude and latitude bounds to pixel coordinates
                    // through the two axes. It then swaps values so that left is not greater than
                    // right and top is not greater than bottom, whichever axis is reversed.
                    // Example: a reversed X axis giving xLeft 300 and xRight 100 becomes left 100,
                    // right 300, width 200.
                    float xLeft = axisX.ValueToCoord(item.m_dLongitudeMin);
                    float xRight = axisX.ValueToCoord(item.m_dLongitudeMax);
                    float yBottom = map.ZI.ValueToCoord(item.m_dLatitudeMin);
                    float yTop = map.ZI.ValueToCoord(item.m_dLatitudeMax);

                    if (xRight < xLeft)
                    {
                        float tmpX = xLeft;
                        xLeft = xRight;
                        xRight = tmpX;
                    }

                    if (yBottom < yTop)
                    {
                        float tmpY = yBottom;
                        yBottom = yTop;
                        yTop = tmpY;
                    }

                    target.Size = new System.Drawing.SizeF(xRight - xLeft, yBottom - yTop);
                    target.Location = new System.Drawing.PointF(xLeft, yTop);

                    // The integer rectangle truncates the float position and size, e.g. a target
                    // at (10.7, 5.2) with width 99.9 gives (10, 5) and width 99. Both rectangles
                    // are passed to VH with Stretch layout and a white color.
                    System.Drawing.Rectangle image = new System.Drawing.Rectangle((int)target.Location.X, (int)target.Location.Y, (int)target.Width, (int)target.Height);

                    // Linear Mag and Min filtering is set on sampler stage 0 only when the
                    // antialiasing level is above zero.
                    if (m_renderOptions.m_uiAntiAliasLevel > 0)
                    {
                        m_rd.TD.SetSamplerState(Convert.ToInt32(0), SharpDX.Direct3D9.SamplerState.MagFilter, (int)TextureFilter.Linear);
                        m_rd.TD.SetSamplerState(Convert.ToInt32(0), SharpDX.Direct3D9.SamplerState.MinFilter, (int)TextureFilter.Linear);
                    }

                    m_rd.VH(image, target, item.TT, BitmapFillLayout.Stretch, item.NDB, item.ODB, System.Drawing.Color.White, 0.0, 0f);
                }
            }
        }

        //Draw map region or line.
        private void IMC(Map map, MapLayer layer, bool fillVisible, bool lineVisible, bool highlightFill, Region region)
        {
            // A fill pass runs when the layer's fill is visible or when the region is the one held
            // in map.PI. In the second case, without a visible fill, only the highlight fill below
            // can draw.
            bool bDrawFillAsHighlight = fillVisible || (map.PI != null && map.PI == region);

            if (bDrawFillAsHighlight)
            {
                // Regions without JLB skip the whole fill pass, including the highlight fill.
                if (region.JLB != null)
                {
                    Fill myFill = null;
                    bool bAntiAliasFill = false;

                    // River and Road layers have no fill options, so myFill stays null and
                    // bAntiAliasFill stays false. NMC returns at once for a null fill.
                    switch (layer.m_layerType)
                    {
                        case MapLayer.LayerType.Lake:
                            myFill = map.m_lakeOptions.m_fill;
                            bAntiAliasFill = map.m_lakeOptions.m_bAntialiasFill;
                            break;
                        case MapLayer.LayerType.Land:
                            myFill = map.m_landOptions.m_fill;
                            bAntiAliasFill = map.m_landOptions.m_bAntialiasFill;
                            break;
                        case MapLayer.LayerType.Other:
                            myFill = map.m_otherOptions.m_fill;
                            bAntiAliasFill = map.m_otherOptions.m_bAntialiasFill;
                            break;
                    }

                    m_rd.DG(bAntiAliasFill);

                    // The stencil buffer is cleared to 0 before UG is given JLB and VG is given
                    // each flagged HLB entry, so every region starts from a cleared stencil
                    // buffer. StencilEnable is switched off at the end of this block.
                    m_rd.TD.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, DBB, 1.0f, 0);

                    m_rd.UG(region.JLB);

                    //Draw exclude areas.
                    int j;
                    if (region.ILB != null && 0 < region.ILB.Length)
                    {
                        // ILB and HLB are parallel arrays; only entries whose ILB flag is true
                        // have their HLB element passed to VG.
                        for (j = 0; j < region.ILB.Length; j++)
                        {
                            if (region.ILB[j] == true)
                            {
                                m_rd.VG(region.HLB[j]);
                            }
                        }
                    }

                    RegionLayer regionLayer = layer as RegionLayer;

                    System.Drawing.RectangleF rect;
                    // The fill rectangle spans the region's draw bounds, e.g. DrawMinX 10 and
                    // DrawMaxX 60 give x 10 and width 50.
                    rect = new System.Drawing.RectangleF((float)region.DrawMinX, (float)region.DrawMinY, 
                        (float)(region.DrawMaxX - region.DrawMinX), (float)(region.DrawMaxY - region.DrawMinY));

                    m_rd.DG(bAntiAliasFill);

                    // LZ's color and gradient type are saved because this method changes them. The
                    // gradient is forced to Solid before any fill is drawn.
                    System.Drawing.Color colorFillOld = this.LZ.m_color;

                    GradientFill fillGradient = this.LZ.m_enumGradientFillType;
                    this.LZ.m_enumGradientFillType = GradientFill.Solid;

                    if (fillVisible == true)
                    {
                        // The layer fill comes from the region's own m_fillArea for the Individual
                        // style, or from the type options for the Options style. Any other region
                        // style draws no layer fill.
                        if (regionLayer.m_drawStyleRegion == Map.DrawStyle.Individual)
                        {
                            NMC(rect, region.m_fillArea, false, System.Drawing.RectangleF.Empty);
                        }
                        else if (regionLayer.m_drawStyleRegion == Map.DrawStyle.Options)
                        {
                            NMC(rect, myFill, false, System.Drawing.RectangleF.Empty);
                        }
                    }
                    else
                    {
                        // Without a visible layer fill, LZ's color keeps its RGB and gets alpha
                        // 128, e.g. opaque red (255, 255, 0, 0) becomes (128, 255, 0, 0). A
                        // highlight drawn over an unfilled region is therefore semi-transparent.
                        LZ.m_color = System.Drawing.Color.FromArgb(128, LZ.m_color);
                        this.LZ.m_enumGradientFillType = GradientFill.Solid;
                    }


                    // The highlight fill needs all three conditions: the region is map.PI, the
                    // highlight mode is not Off, and highlightFill is true. GMC passes false for
                    // highlightFill, so regions drawn from GMC get no highlight fill here.
                    if (map.PI == region)
                    {
                        if (map.m_mouseOverHighLight != MouseOverHighlight.Off)
                        {
                            if (highlightFill)
                            {
                                NMC(rect, this.LZ, false, System.Drawing.RectangleF.Empty);
                            }
                        }
                    }
                    // The highlight fill's color is put back only when this method changed it
                    // above; its gradient, forced to solid on every path, is always put back.
                    if (fillVisible == false)
                    {
                        LZ.m_color = colorFillOld;
                    }
                    this.LZ.m_enumGradientFillType = fillGradient;

                    // StencilEnable is switched off through the Direct3D9 render state after this
                    // region's fills.
                    m_rd.TD.SetRenderState(RenderState.StencilEnable, false);
                }
            }

            // Outlines are drawn only for region layers with at least one bound line in GLB. DG is
            // set once from the m_enumAntiAliasing of the first bound line's G, and that choice
            // applies to all of the bound lines.
            if (lineVisible)
            {
                if (0 < region.GLB.Length)
                {
                    RegionLayer regionLayer = layer as RegionLayer;
                    if (regionLayer == null)
                    {
                        return;
                    }

                    int boundLinesLen = region.GLB.Length;

                    m_rd.DG(region.GLB[0].G.m_enumAntiAliasing == LineAntialias.Normal);

                    if (map.PI == region)
                    {
                        if (map.m_mouseOverHighLight != MouseOverHighlight.Off)
                        {
                            // The highlight outline color defaults to LZ's color. For Lake, Land
                            // or Other layers it is replaced by the line style color of those
                            // options; other layer types keep LZ's color.
                            int highlightLineColor = LZ.m_color.ToArgb();
                            if (layer.m_layerType == MapLayer.LayerType.Lake)
                            {
                                highlightLineColor = map.m_lakeOptions.m_lineStyle.m_color.ToArgb();
                            }
                            else if (layer.m_layerType == MapLayer.LayerType.Land)
                            {
                                highlightLineColor = map.m_landOptions.m_lineStyle.m_color.ToArgb();
                            }
                            else if (layer.m_layerType == MapLayer.LayerType.Other)
                            {
                                highlightLineColor = map.m_otherOptions.m_lineStyle.m_color.ToArgb();
                            }

                            // Each bound line is drawn in the highlight color by overwriting its
                            // per-element colors (C[].F when C exists, otherwise B[].H when B is
                            // non-empty) and then calling WI. Afterwards the value saved from the
                            // first element is written back. A line with neither array is not
                            // drawn while highlighted.
                            for (int boundLineCnt = 0; boundLineCnt < boundLinesLen; boundLineCnt++)
                            {
                                int originalColor = 0;
                                if (region.GLB[boundLineCnt].C != null)
                                {
                                    originalColor = region.GLB[boundLineCnt].C[0].F;
                                    for (int j = 0; j < region.GLB[boundLineCnt].C.Length; j++)
                                    {
                                        region.GLB[boundLineCnt].C[j].F = highlightLineColor;
                                    }

                                    m_rd.WI(region.GLB[boundLineCnt]);

                                    for (int j = 0; j < region.GLB[boundLineCnt].C.Length; j++)
                                    {
                                        region.GLB[boundLineCnt].C[j].F = originalColor;
                                    }                                    
                                }
                                else if (region.GLB[boundLineCnt].B != null)
                                {
                                    if (0 < region.GLB[boundLineCnt].B.Length)
                                    {
                                        originalColor = region.GLB[boundLineCnt].B[0].H;
                                        for (int j = 0; j < region.GLB[boundLineCnt].B.Length; j++)
                                        {
                                            region.GLB[boundLineCnt].B[j].H = highlightLineColor;
                                        }

                                        m_rd.WI(region.GLB[boundLineCnt]);

                                        for (int j = 0; j < region.GLB[boundLineCnt].B.Length; j++)
                                        {
                                            region.GLB[boundLineCnt].B[j].H = originalColor;
                                        }                                        
                                    }                            
                                }
                            }
                        }
                        else
                        {
                            // Without highlighting, bound lines go to WI with their own colors
                            // untouched.
                            for (int boundLineCnt = 0; boundLineCnt < boundLinesLen; boundLineCnt++)
                            {
                                m_rd.WI(region.GLB[boundLineCnt]);
                            }
                        }
                    }
                    else
                    {
                        for (int boundLineCnt = 0; boundLineCnt < boundLinesLen; boundLineCnt++)
                        {
                            m_rd.WI(region.GLB[boundLineCnt]);
                        }
                    }
                }
            }
        }


        private void JMC(AxisX axisX)
        {
            Map map = m_viewXY.m_map;
            if (map != null)
            {
                // For a Geographic map or for Speed optimization, nothing is drawn here when
                // m_iRenderIntensitySeriesBeforeLayerIndex is -1. All other map types and
                // optimizations continue on to the axis check.
                if (map.m_mapType == Map.MapViewType.Geographic || map.m_drawOptimization == Map.DrawOptimization.Speed)
                {
                    if (map.m_iRenderIntensitySeriesBeforeLayerIndex == -1 )
                    {
                        return;
                    }
                }

                // KMC runs only when the given axis is the map's AJ, so a caller passing each X
                // axis in turn reaches KMC for that one axis only.
                if (map.AJ == axisX)
                {
                    KMC(map);
                }
            }

            return;
        }

        private void KMC(Map map)
        {
            //Disable AA for 2D.
            bool bAA = m_rd.FC;
            // DG is given false while the HW items go to WI, then set to true again only if FC was
            // true beforehand.
            m_rd.DG(false);

            int lineIndex, lineCount;
            for (lineIndex = 0, lineCount = HW.Count; lineIndex < lineCount; lineIndex++)
            {
                m_rd.WI(HW[lineIndex]);
            }

            if (bAA)
            {
                m_rd.DG(true);
            }

            int labelCount = CW.Count;
            // CW, DW, EW and FW are read in parallel by index: for each position they give the
            // item, its rectangle, its angle, and the object whose VRB returns extra items for
            // that item.
            if (map.m_bOverlapLabels == false)
            {
                // map.TI and map.UI are rebuilt only when BW is true; otherwise the lists from an
                // earlier call are drawn again. If map.UI was never built, nothing is drawn in
                // this mode.
                if (BW == true)
                {
                    map.TI = new System.Collections.Generic.List<A.HH>(labelCount);
                    map.UI = new System.Collections.Generic.List<A.HH>(labelCount * 8);

                    System.Collections.Generic.List<System.Drawing.RectangleF> acceptedRects = new System.Collections.Generic.List<System.Drawing.RectangleF>(labelCount);
                    System.Collections.Generic.List<double> acceptedAngles = new System.Collections.Generic.List<double>(labelCount);

                    int acceptedCount = 0;
                    // Acceptance is greedy in list order: an item is kept only if ChartTools.GB
                    // returns false against every item kept so far, and rejected items are never
                    // compared against. Example: if item 1 hits item 0 and item 2 hits only item
                    // 1, items 0 and 2 are kept.
                    for (int j = 0; j < labelCount; j++)
                    {
                        A.HH item = CW[j];
                        System.Drawing.RectangleF rect = DW[j];
                        double angle = EW[j];

                        bool overlaps = false;
                        for (int k = 0; k < acceptedCount; k++)
                        {
                            System.Drawing.RectangleF acceptedRect = acceptedRects[k];
                            double acceptedAngle = acceptedAngles[k];
                            if (ChartTools.GB(acceptedRect, acceptedAngle, rect, angle))
                            {
                                overlaps = true;
                                break;
                            }
                        }

                        if (!overlaps)
                        {
                            map.TI.Add(item);
                            acceptedRects.Add(rect);
                            acceptedAngles.Add(angle);
                            map.UI.AddRange(FW[j].VRB(item));
                            acceptedCount++;
                        }
                    }
                }

                // The VRB items go to QJ before the kept items themselves. The QJ call for the VRB
                // items is skipped when there are none.
                if (map.UI != null)
                {
                    if (0 < map.UI.Count)
                    {
                        m_rd.QJ(map.UI);
                    }

                    m_rd.QJ(map.TI);
                }
            }
            else
            {
                // With overlap allowed, every item is drawn, with its VRB items first, in the same
                // order as the culled path.
                System.Collections.Generic.List<A.HH> tmpTextShadow = new System.Collections.Generic.List<A.HH>(labelCount * 8);
                for (int i = 0; i < labelCount; i++)
                {
                    A.HH item = CW[i];
                    tmpTextShadow.AddRange(FW[i].VRB(item));
                }

                if (0 < tmpTextShadow.Count)
                {
                    m_rd.QJ(tmpTextShadow);
                }

                m_rd.QJ(CW);
            }


            // In Blink highlight mode, QZ is incremented once per call while map.PI is set.
            if (m_viewXY.m_map.m_mouseOverHighLight == MouseOverHighlight.Blink)
            {
                if (m_viewXY.m_map.PI != null)
                {
                    QZ++;
                }
            }

            // DG ends at false regardless of the FC value seen at the start.
            m_rd.DG(false);
        }

        private void LMC()
        {
            if (m_viewXY != null)
            {
                // Fills the graph rectangle CFB with the view's m_fillGraph, clipped to DFB
                // through NMC. Nothing is drawn without an XY view.
                var graphBackgroundRect = m_viewXY.CFB;
                var cropInsideRectF = m_viewXY.DFB;
                var fill = m_viewXY.m_fillGraph;                
                this.NMC(new System.Drawing.RectangleF(graphBackgroundRect.X, graphBackgroundRect.Y,
                        graphBackgroundRect.Width, graphBackgroundRect.Height), fill, true, cropInsideRectF);
            }
        }    

        private void MMC()
        {
            // The border is a one-pixel, solid, unantialiased, mitered line in the view's graph
            // border color.
            LineStyle lineStyle = new LineStyle(null);
            lineStyle.m_color = m_viewXY.m_colorGraphBorder;
            lineStyle.m_fWidth = 1f;
            lineStyle.m_enumPattern = LinePattern.Solid;
            lineStyle.m_enumAntiAliasing = LineAntialias.None;
            lineStyle.m_enumJointMitering = LineJointMitering.Mitered;
            // The points come in pairs: the top edge, the bottom edge one pixel above Bottom, the
            // left edge, and the right edge one pixel left of Right, with both side edges starting
            // one pixel below Top. Example: CFB at (10, 20) sized 100 by 50 gives
            // (10,20)-(110,20), (10,69)-(110,69), (10,21)-(10,69) and (109,21)-(109,69).
            PointFloat[] pa = new PointFloat[]
            {
                new PointFloat((float)m_viewXY.CFB.Left, (float)m_viewXY.CFB.Top),
                new PointFloat((float)m_viewXY.CFB.Right, (float)m_viewXY.CFB.Top),
                new PointFloat((float)m_viewXY.CFB.Left, (float)m_viewXY.CFB.Bottom - 1),
                new PointFloat((float)m_viewXY.CFB.Right, (float)m_viewXY.CFB.Bottom - 1),
                new PointFloat((float)m_viewXY.CFB.Left, (float)m_viewXY.CFB.Top + 1),
                new PointFloat((float)m_viewXY.CFB.Left, (float)m_viewXY.CFB.Bottom - 1),
                new PointFloat((float)m_viewXY.CFB.Right - 1, (float)m_viewXY.CFB.Top + 1),
                new PointFloat((float)m_viewXY.CFB.Right - 1, (float)m_viewXY.CFB.Bottom - 1)
            };
            // DG is given false before the border goes to WI and is left that way.
            m_rd.DG(false);
            m_rd.WI(m_rd.ZG(pa, true, lineStyle, true, false));
        }

        private void NMC(System.Drawing.RectangleF rect, Fill fill, bool clip, System.Drawing.RectangleF clipRect)
        {
            // Returns for a missing renderer, a null fill or the None style, so callers may pass a
            // null fill here.
            if (this.m_rd == null || fill == null)
            {
                return;
            }
            if (fill.m_enumStyle == RectFillStyle.None)
            {
                return;
            }
            // When clip is set, the current clip rectangle from TG is saved, clipRect is applied
            // with SG for the TWC call, and the saved rectangle is written back. The bitmap pass
            // below repeats the same save and restore.
            System.Drawing.RectangleF oldClipRect = System.Drawing.RectangleF.Empty;
            if (clip)
            {
                oldClipRect = this.m_rd.TG();
                this.m_rd.SG(clipRect);
            }
            // TWC runs for every style except None, including Bitmap, and the bitmap image is then
            // drawn over it.
            this.TWC(rect, 0.0, fill, true, clip);
            if (clip)
            {
                this.m_rd.SG(oldClipRect);
            }
            if (fill.m_enumStyle == RectFillStyle.Bitmap)
            {
                System.Drawing.RectangleF rectangleF = System.Drawing.Rectangle.Empty;
                if (clip)
                {
                    rectangleF = this.m_rd.TG();
                    this.m_rd.SG(clipRect);
                }
                // The bitmap texture is created through JH when it is missing or when QH returns
                // true for it, and it is cached in m_bitmapFill.TT for later calls.
                if (fill.m_bitmapFill.TT == null || this.m_rd.QH(fill.m_bitmapFill.TT))
                {
                    fill.m_bitmapFill.TT = this.m_rd.JH(fill.m_bitmapFill.m_image, fill.m_bitmapFill.m_btImageAlpha, false);
                }
                System.Drawing.Rectangle rect2 = new System.Drawing.Rectangle((int)rect.Left, (int)rect.Top, (int)rect.Width, (int)rect.Height);

                // When the antialiasing level is nonzero, stage 0 uses the fill's smoothing filter
                // for the bitmap and is set back to no filtering afterwards.
                if (this.m_renderOptions.m_uiAntiAliasLevel != 0)
                {
                    this.m_rd.TD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MagFilter, (int)fill.m_bitmapSmoothingFilter);
                    this.m_rd.TD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MinFilter, (int)fill.m_bitmapSmoothingFilter);
                }
                
                this.m_rd.VH(rect2, rect, fill.m_bitmapFill.TT, fill.m_bitmapFill.m_enumLayout, fill.m_bitmapFill.NDB,
                    fill.m_bitmapFill.ODB, fill.m_bitmapFill.m_imageTintColor, 0.0, 0f);

                if (this.m_renderOptions.m_uiAntiAliasLevel != 0)
                {
                    this.m_rd.TD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MagFilter, (int)TextureFilter.None);
                    this.m_rd.TD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MinFilter, (int)TextureFilter.None);
                }

                if (clip)
                {
                    this.m_rd.SG(rectangleF);
                }
            }
        }

        internal void OMC(System.Drawing.RectangleF rect, PointFloat origin, Fill fill, bool clip,
            System.Drawing.RectangleF clipRect, double angle, BorderType borderType, float borderWidth, System.Drawing.Color borderColor1, System.Drawing.Color borderColor2, bool skipFillClip)
        {
            // Unlike NMC, this method reads fill.m_enumStyle directly, so fill must not be null.
            // It returns early only when the fill is None and there is no border to draw (type
            // None or width not above zero); a None fill with a border still draws the border.
            if (this.m_rd == null)
            {
                return;
            }

            if (fill.m_enumStyle == RectFillStyle.None)
            {
                if ((borderType == BorderType.None) || (borderWidth <= 0f))
                {
                    return;
                }
            }

            System.Drawing.RectangleF oldClipRect = System.Drawing.RectangleF.Empty;

            if (clip)
            {
                oldClipRect = this.m_rd.TG();
                this.m_rd.SG(clipRect);
            }

            // TWC gets the origin and angle, and receives !skipFillClip as its last argument
            // independently of the clip flag.
            if (fill.m_enumStyle != RectFillStyle.None)
            {
                this.TWC(rect, origin, angle, fill, true, !skipFillClip);
            }

            // For an Inner border, size sides below one pixel are raised to 1: a 0.4 by 10
            // rectangle gives 1 by 10, and 0.4 by 0.5 gives 1 by 1. Other border types, or a zero
            // border width, keep the rectangle's size.
            SizeFloat SZE = new SizeFloat(rect.Width, rect.Height);
            if ((borderType != BorderType.None) && (0f < borderWidth))
            {
                if (borderType == BorderType.Inner)
                {
                    if ((rect.Width < 1f) && (rect.Height < 1f))
                    {
                        SZE = new SizeFloat(1f, 1f);
                    }
                    else
                    {
                        if (rect.Width < 1f)
                        {
                            SZE = new SizeFloat(1f, rect.Height);
                        }

                        if (rect.Height < 1f)
                        {
                            SZE = new SizeFloat(rect.Width, 1f);
                        }
                    }
                }
            }

            if (clip)
            {
                this.m_rd.SG(oldClipRect);
            }

            // The bitmap is drawn only when m_bitmapFill is set, with the same clip save and
            // restore as the fill above.
            if (fill.m_enumStyle == RectFillStyle.Bitmap)
            {
                if (fill.m_bitmapFill != null)
                {
                    System.Drawing.RectangleF rectangleF = System.Drawing.Rectangle.Empty;

                    if (clip)
                    {
                        rectangleF = this.m_rd.TG();
                        this.m_rd.SG(clipRect);
                    }

                    if ((fill.m_bitmapFill.TT == null) || this.m_rd.QH(fill.m_bitmapFill.TT))
                    {
                        fill.m_bitmapFill.TT = this.m_rd.JH(fill.m_bitmapFill.m_image, fill.m_bitmapFill.m_btImageAlpha, false);
                    }

                    // Filtering changes only when the fill asks for a filter and the antialiasing
                    // level is nonzero. The same condition later sets it back to None.
                    if ((fill.m_bitmapSmoothingFilter != TextureFilter.None) && (this.m_renderOptions.m_uiAntiAliasLevel != 0))
                    {
                        this.m_rd.TD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MagFilter, (int)fill.m_bitmapSmoothingFilter);
                        this.m_rd.TD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MinFilter, (int)fill.m_bitmapSmoothingFilter);
                    }

                    // Only an Inner border passes its width on to VH; all other types pass 0.
                    float borderWidthBitmapFill = 0f;

                    if ((borderType == BorderType.Inner))
                    {
                        borderWidthBitmapFill = borderWidth;
                    }

                    // With PositionSize, the image is placed by its centre. The origin's distance
                    // from the middle, scaled to the rectangle, is rotated by angle (degrees
                    // turned into radians), truncated to whole pixels, added to X and subtracted
                    // from Y. The image is then drawn around that point with origin (0.5, 0.5).
                    // For example, origin (0, 0) on a 100 by 40 rectangle gives the offset (50,
                    // -20) before rotation.
                    if (fill.m_bitmapFill.m_enumLayout == BitmapFillLayout.PositionSize)
                    {
                        PointFloat center = new PointFloat((rect.X + (rect.Width / 2f)), (rect.Y + (rect.Height / 2f)));
                        PointFloat pointFloat = new PointFloat((0.5f - origin.X) * rect.Width, (origin.Y - 0.5f) * rect.Height);
                        PointFloat rotatedOffset = ChartTools.Rotate(new PointFloat(pointFloat.X, pointFloat.Y), Arction.WPF.LightningChartUltimate.MathRoutines.DegreesAsRadians(angle));
                        center.X = center.X + (float)(int)rotatedOffset.X;
                        center.Y = center.Y - (float)(int)rotatedOffset.Y;

                        this.m_rd.VH(new PointFloat(0.5f, 0.5f), center, SZE, fill.m_bitmapFill.TT, 
                            fill.m_bitmapFill.m_enumLayout, fill.m_bitmapFill.NDB, fill.m_bitmapFill.ODB, fill.m_bitmapFill.m_imageTintColor, angle, borderWidthBitmapFill);
                    }
                    else
                    {
                        // Other layouts pass the given origin together with the rectangle's
                        // centre, e.g. (10, 20, 100, 40) gives the centre (60, 40).
                        PointFloat rectCenter = new PointFloat(rect.X + (rect.Width / 2f), rect.Y + (rect.Height / 2f));
                        
                        this.m_rd.VH(origin, rectCenter, SZE, fill.m_bitmapFill.TT, 
                            fill.m_bitmapFill.m_enumLayout, fill.m_bitmapFill.NDB, fill.m_bitmapFill.ODB, fill.m_bitmapFill.m_imageTintColor, angle, borderWidthBitmapFill);
                    }

                    if ((fill.m_bitmapSmoothingFilter != TextureFilter.None) && (this.m_renderOptions.m_uiAntiAliasLevel != 0))
                    {
                        this.m_rd.TD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MagFilter, (int)TextureFilter.None);
                        this.m_rd.TD.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MinFilter, (int)TextureFilter.None);
                    }

                    if (clip)
                    {
                        this.m_rd.SG(rectangleF);
                    }
                }
            }

            // The border is drawn last, through WJ with the same origin and angle, after the clip
            // rectangle has been written back.
            if ((borderType != BorderType.None) && (0f < borderWidth))
            {
                this.m_rd.WJ(rect, origin, angle, borderType, borderWidth, borderColor1, borderColor2);
            }
        }

        private void PMC(PointInt position, PointFloat origin, SizeInt size, EventMarkerFill fill, bool clip, double angle,
            BorderType borderType, float borderWidth, System.Drawing.Color borderColor1, System.Drawing.Color borderColor2)
        {
            // When clip is set, event markers clip to the view's CFB rather than taking a clip
            // rectangle, so the view must exist in that case.
            if (this.m_rd == null)
            {
                return;
            }

            // As in OMC, only a None fill with no usable border returns early, and fill itself
            // must not be null.
            if (fill.m_enumStyle == RectFillStyle.None)
            {
                if ((borderType == BorderType.None) || (borderWidth <= 0.0f))
                {
                    return;
                }
            }

            System.Drawing.RectangleF rect = System.Drawing.Rectangle.Empty;
            if (clip == true)
            {
                rect = this.m_rd.TG();
                this.m_rd.SG(m_viewXY.CFB);
            }

            System.Drawing.Color cEvent = fill.m_color;
            System.Drawing.Color cEvent2 = fill.m_colorGradient;
            Direction direction = fill.m_enumGradientDirection;

            // A None fill is passed to XJ as a transparent color with no gradient direction.
            if (fill.m_enumStyle == RectFillStyle.None)
            {
                cEvent = System.Drawing.Color.Transparent;
                direction = Direction.None;
            }

            // XJ runs for every other style too, including Bitmap, whose image is then drawn over
            // it.
            this.m_rd.XJ(origin, position, size, cEvent, cEvent2, direction, angle, borderType, borderWidth, borderColor1, borderColor2);

            if (clip == true)
            {
                this.m_rd.SG(rect);
            }

            if (fill.m_enumStyle == RectFillStyle.Bitmap)
            {
                System.Drawing.RectangleF rectangleF = System.Drawing.Rectangle.Empty;
                if (clip == true)
                {
                    rectangleF = this.m_rd.TG();
                    this.m_rd.SG(this.m_viewXY.CFB);
                }
                if (fill.m_bitmapFill.TT == null || this.m_rd.QH(fill.m_bitmapFill.TT))
                {
                    fill.m_bitmapFill.TT = this.m_rd.JH(fill.m_bitmapFill.m_image, fill.m_bitmapFill.m_btImageAlpha, false);
                }

                float fBitmapBorderWidth = 0.0f;
                if ((borderType == BorderType.Inner))
                {
                    fBitmapBorderWidth = borderWidth;
                }

                // The integer position and size are converted to floats for VH, and the origin is
                // passed unchanged. As before, an Inner border passes its width and all other
                // types pass 0.
                PointFloat RECT = new PointFloat((float)position.X, (float)position.Y);
                SizeFloat SZE = new SizeFloat((float)size.Width, (float)size.Height);                

                this.m_rd.VH(origin, RECT, SZE, fill.m_bitmapFill.TT, fill.m_bitmapFill.m_enumLayout, fill.m_bitmapFill.NDB,
                    fill.m_bitmapFill.ODB, fill.m_bitmapFill.m_imageTintColor, angle, fBitmapBorderWidth);

                if (clip == true)
                {
                    this.m_rd.SG(rectangleF);
                }
            }
        }
        #endregion //Methods
    }
}
