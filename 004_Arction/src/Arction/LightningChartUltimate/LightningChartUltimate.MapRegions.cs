/*
 * Renders the XY view's map regions, map labels, graph background and border, plus rectangle and
 * event-marker fills, all through the renderer m_rd. DGC draws one region in two stages: it marks
 * the region's polygons, minus holes, in the stencil buffer and fills the region's bounding
 * rectangle through IGC, then draws the region's outline strips, recolouring them for mouse-over.
 * EGC decides whether labels are drawn for a given X axis before FGC draws the pending vertices
 * and label images, optionally dropping labels that overlap. IGC, JGC and KGC follow one pattern:
 * save and set the clip, draw a solid or gradient fill, restore the clip, then draw any bitmap
 * texture under its own clip save and restore. Several steps change shared state (JM's colour,
 * segment colours, sampler filters, stencil and antialias state) only for one draw and put it back
 * afterwards, so the order of set, draw and restore matters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

using Arction.Licensing;
using Arction.LightningChartUltimate.Views;
using Arction.LightningChartUltimate.Views.ViewXY;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Annotations;
using Arction.LightningChartUltimate.Maps;

namespace Arction.LightningChartUltimate
{
    /// <summary>
    ///  Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate : UserControl, IChartNode
    {
        /// <summary>
        /// Draw region within the layer.
        /// </summary>
        /// <param name="map">Map.</param>
        /// <param name="mapLayer">MapLayer layer.</param>
        /// <param name="bDrawFillFill">Whether to fill regions with a fill.</param>
        /// <param name="bDrawLineFill">Whether to fill regions with line.</param>
        /// <param name="bDrawMouseOverHighlight">Whether to fill regions with mouse over highlight.</param>
        /// <param name="rng">Region.</param>
        private void DGC(Map map, MapLayer mapLayer, bool bDrawFillFill, bool bDrawLineFill, bool bDrawMouseOverHighlight, Maps.Region rng)
        {
            // A hovered region is drawn even when fills are off, so it still gets its stencil pass
            // and highlight; for example, with bDrawFillFill false and rng equal to
            // m_regionMouseOver, bDraw is true.
            bool bDraw = bDrawFillFill || (map.m_regionMouseOver != null && rng == map.m_regionMouseOver);

            // A region with no polygons skips the whole fill stage but can still draw its outline
            // below.
            if (bDraw && rng.m_aPolygons != null)
            {
                Fill fill = null;
                bool bAntiAlias = false;
                // Fill and antialiasing come from the options of the layer's type; any other type
                // leaves fill null and antialiasing off, and IGC draws nothing for a null fill.
                switch (mapLayer.m_layerType)
                {
                    case MapLayer.LayerType.Lake:
                        fill = map.m_lakeOptions.m_fill;
                        bAntiAlias = map.m_lakeOptions.m_bAntialiasFill;
                        break;
                    case MapLayer.LayerType.Land:
                        fill = map.m_landOptions.m_fill;
                        bAntiAlias = map.m_landOptions.m_bAntialiasFill;
                        break;
                    case MapLayer.LayerType.Other:
                        fill = map.m_otherOptions.m_fill;
                        bAntiAlias = map.m_otherOptions.m_bAntialiasFill;
                        break;
                }



                // Antialiasing is set before the stencil passes so the polygon edges and the later
                // fill use the same setting.
                m_rd.SetRenderState(bAntiAlias);

               
                // Only the Stencil flag is set, so the colour and depth arguments are ignored and
                // just the stencil is reset to 0; without this, values left by the previous region
                // would leak into this one.
                m_rd.Device.Clear(SharpDX.Direct3D9.ClearFlags.Stencil, YN, 1, 0);


                //2--increment to all stencil buffer pixels
                m_rd.FillPolygon(rng.m_aPolygons);


                //3--increment to punch holes with region holes on stencil pixels
                if (rng.m_abHole != null && 0 < rng.m_abHole.Length)
                {
                    // m_abHole and m_apHole are read at the same index; only entries whose flag is
                    // true are drawn.
                    for (int i = 0; i < rng.m_abHole.Length; i++)
                    {
                        if (rng.m_abHole[i])
                            m_rd.FillPolygonHole(rng.m_apHole[i]);
                    }
                }


                // The layer's draw style below decides between the region's own fill and the
                // shared fill for its layer type.
                Arction.LightningChartUltimate.Maps.RegionLayer regionLayer = mapLayer as Arction.LightningChartUltimate.Maps.RegionLayer;
                // The fill covers the region's whole bounding box, and the stencil marks above
                // limit it to the polygon shape; for example, DrawMinX 10, DrawMaxX 60, DrawMinY
                // 5, DrawMaxY 25 give a rectangle at (10, 5) of size 50 by 20.
                RectangleF rctFill = new RectangleF((float)rng.DrawMinX, (float)rng.DrawMinY, (float)(rng.DrawMaxX - rng.DrawMinX), (float)(rng.DrawMaxY - rng.DrawMinY));

                //fill stencil buffer regions
                m_rd.SetRenderState(bAntiAlias);

                // JM's colour and gradient type are saved here and put back after the highlight;
                // the gradient is forced to Solid so the highlight is a flat colour.
                Color orgColor = JM.m_color;
                GradientFill orgGradient = JM.m_enumGradientFillType;
                JM.m_enumGradientFillType = GradientFill.Solid;

                // With any draw style other than Individual or Options, no fill is drawn for the
                // region.
                if (bDrawFillFill)
                {
                    if (regionLayer.m_drawStyleRegion == Arction.LightningChartUltimate.Maps.Map.DrawStyle.Individual)
                    {
                        //4---fill regions using region individual fill
                        IGC(rctFill, rng.m_fillArea, false, Rectangle.Empty);
                    }
                    else if (regionLayer.m_drawStyleRegion == Arction.LightningChartUltimate.Maps.Map.DrawStyle.Options)
                    {
                        //4---fill regions using group fill
                        IGC(rctFill, fill, false, Rectangle.Empty);
                    }
                }
                else
                {
                    //when no fill is set to be drawn, fill with translucent default fill
                    JM.m_color = Color.FromArgb(128, JM.m_color);
                    // Color.FromArgb(128, c) replaces the alpha whatever it was, so opaque red
                    // (255, 255, 0, 0) becomes (128, 255, 0, 0).
                    JM.m_enumGradientFillType = GradientFill.Solid;
                }

                //5---fill mouse over highlighted region with highlight color
                if (map.m_regionMouseOver == rng)
                {
                    // The highlight needs three conditions: this region is hovered, the highlight
                    // mode is not None, and the caller allows it.
                    if ((map.m_mouseOverHighLight != MouseOverHighlight.None))
                    {
                        if (bDrawMouseOverHighlight)
                        {
                            // On the fill path JM is drawn at its own colour over the region; on
                            // the no-fill path it is drawn at alpha 128.
                            IGC(rctFill, JM, false, Rectangle.Empty);
                        }
                    }
                }

                // The colour is only changed on the no-fill path, so only that path restores it; the
                // gradient is forced to solid on every path, so it is always restored. This keeps JM
                // the same from one frame to the next.
                if (!bDrawFillFill)
                {
                    JM.m_color = orgColor;
                }
                JM.m_enumGradientFillType = orgGradient;

                // Stencil testing is switched off so the outlines and any later drawing are not
                // masked by this region's stencil values.
                m_rd.Device.SetRenderState(SharpDX.Direct3D9.RenderState.StencilEnable, false);
            }


            // Outlines are drawn whether or not the fill stage ran, since bDraw is not checked
            // here.
            if (bDrawLineFill && 0 < rng.m_alsLines.Length)
            {
                RegionLayer regionLayer = mapLayer as RegionLayer;
                // Returning here is safe because drawing the lines is the last stage of the
                // method.
                if (regionLayer == null)
                    return;

                int iLines = rng.m_alsLines.Length;

                // Every strip of the region uses the antialiasing of the first strip's line style.
                m_rd.SetRenderState(rng.m_alsLines[0].m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
                
                // A hovered region's outline is drawn in one colour: it starts as JM's colour and
                // becomes the line colour of the layer's type when that type is Lake, Land or
                // Other.
                if (map.m_regionMouseOver == rng && map.m_mouseOverHighLight != MouseOverHighlight.None)
                {
                    //start with highlight fill color as line color
                    int argb = JM.m_color.ToArgb();

                    //use layer line color when the layer type is known
                    if (mapLayer.m_layerType == Arction.LightningChartUltimate.Maps.MapLayer.LayerType.Lake)
                    {
                        argb = map.m_lakeOptions.m_lineStyle.m_color.ToArgb();
                    }
                    else if (mapLayer.m_layerType == Arction.LightningChartUltimate.Maps.MapLayer.LayerType.Land)
                    {
                        argb = map.m_landOptions.m_lineStyle.m_color.ToArgb();
                    }
                    else if (mapLayer.m_layerType == Arction.LightningChartUltimate.Maps.MapLayer.LayerType.Other)
                    {
                        argb = map.m_otherOptions.m_lineStyle.m_color.ToArgb();
                    }

                    //temporarily swap colors
                    for (int i = 0; i < iLines; i++)
                    {
                        // The colour of the first segment or point is saved, and the restore
                        // writes this single value back to every entry, so a strip whose entries
                        // had differing colours comes back in its first colour.
                        int iOrgColor = 0;
                        // Segment data takes precedence over point data when a strip has both.
                        if (rng.m_alsLines[i].m_aSegments != null)
                        {
                            iOrgColor = rng.m_alsLines[i].m_aSegments[0].m_argb;
                            for (int j = 0; j < rng.m_alsLines[i].m_aSegments.Length; j++)
                            {
                                rng.m_alsLines[i].m_aSegments[j].m_argb = argb;
                            }
                            // The strip is drawn between the swap and the restore, so the
                            // highlight colour lasts only for this draw and the stored strip keeps
                            // its own colours.
                            m_rd.DrawLineStrip(rng.m_alsLines[i]);

                            //restore colors
                            for (int j = 0; j < rng.m_alsLines[i].m_aSegments.Length; j++)
                            {
                                rng.m_alsLines[i].m_aSegments[j].m_argb = iOrgColor;
                            }
                        }
                        else if (rng.m_alsLines[i].m_aPointF != null && 0 < rng.m_alsLines[i].m_aPointF.Length)
                        {
                            // The point path requires a non-empty array, because index 0 is read
                            // for the saved colour.
                            iOrgColor = rng.m_alsLines[i].m_aPointF[0].m_argb;
                            for (int j = 0; j < rng.m_alsLines[i].m_aPointF.Length; j++)
                            {
                                rng.m_alsLines[i].m_aPointF[j].m_argb = argb;
                            }
                            m_rd.DrawLineStrip(rng.m_alsLines[i]);

                            //restore colors
                            for (int j = 0; j < rng.m_alsLines[i].m_aPointF.Length; j++)
                            {
                                rng.m_alsLines[i].m_aPointF[j].m_argb = iOrgColor;
                            }
                        }
                    }
                }
                else
                {
                    //normal rendering
                    for (int i = 0; i < iLines; i++)
                        m_rd.DrawLineStrip(rng.m_alsLines[i]);
                }
            }
        }


        /// <summary>
        /// Draw map labels when the map is bound to the given X axis.
        /// </summary>
        /// <param name="axisX">AxisX.</param>
        private void EGC(Axes.AxisX axisX)
        {
            // Nothing is drawn when the view has no map.
            Maps.Map map = m_viewXY.m_map;
            if (map != null)
            {
                //in case of blue light model OR globe model with optimization option use ordered rendering
                if (map.m_mapType == Map.MapType.BlueLightModel || map.m_drawOptimization != Map.DrawOptimization.Normal)
                {
                    // In the blue light model, or with any draw optimization other than Normal,
                    // labels are drawn here only when m_iRenderIntensitySeriesBeforeLayerIndex is
                    // not -1; a value of -1 ends the call.
                    if (map.m_iRenderIntensitySeriesBeforeLayerIndex == -1)
                    {
                        return;
                    }
                }


                // Labels are drawn only for the X axis the map is bound to, so with several X axes
                // they are drawn once.
                if (map.m_axisX == axisX)
                {
                    FGC(map);
                }
            }
        }

        /// <summary>
        /// Draw map labels.
        /// </summary>
        /// <param name="map">Map.</param>
        private void FGC(Map map)
        {
            // The current antialias setting is saved because the vertices are drawn without
            // antialiasing and the setting is turned back on only if it was on before.
            bool bAntiAlias = m_rd.ApplyAntiAliasing;

            m_rd.SetRenderState(false);
            for (int i = 0, iCount = PP.Count; i < iCount; i++)
            {
                // Each entry of PP is passed to DrawRotatedVertices, in list order.
                m_rd.DrawRotatedVertices(PP[i]);
            }
            if (bAntiAlias)
                m_rd.SetRenderState(true);


            // KP, LP, MP, OP and NP are read at the same index i, so the loops depend on them
            // holding at least KP.Count entries in matching order.
            int iImages = KP.Count;
            // When labels may not overlap, only the labels kept by the overlap test are drawn;
            // otherwise every label is drawn.
            if(!map.m_bOverlapLabels)
            {
                // When JP is false, the lists stored on the map by an earlier call are drawn again
                // without rechecking for overlap.
                if (JP)
                {
                    //create new lists for text overlap query
                    map.m_listDrawImages = new List<A.GH>(iImages);
                    // The shadow list reserves room for eight entries per label; AddRange grows it
                    // if JYC returns more.
                    map.m_listDrawImagesShadow = new List<A.GH>(iImages*8);
                    List<RectangleF> listRect = new List<RectangleF>(iImages);
                    List<double> listRotation = new List<double>(iImages);
                    int iAdded = 0;
                    for (int i = 0; i < iImages; i++)
                    {
                        A.GH image = KP[i];
                        RectangleF rctImage = LP[i];
                        double dRot = MP[i];
                        int ilayerIndex = OP[i];
                        MapLayer imageLayer = map.m_arrlayerViews[ilayerIndex];

                        bool bSkip = false;
                        // Filtering is greedy in list order: each label is checked only against
                        // labels already kept. If A is kept and B overlaps A, B is dropped; C,
                        // which overlaps only B, is then kept because B was never added.
                        for (int j = 0; j < iAdded; j++)
                        {
                            RectangleF rctAdded = listRect[j];
                            double dAddedRot = listRotation[j];
                            // Rectangles are compared together with their rotations, so two labels
                            // can overlap even when their unrotated boxes do not, and the reverse.
                            if (ChartTools.Intersect(rctAdded, dAddedRot, rctImage, dRot))
                            {
                                //overlap, skip
                                bSkip = true;
                                break;
                            }
                        }

                        if (!bSkip)
                        {
                            map.m_listDrawImages.Add(image);
                            listRect.Add(rctImage);
                            listRotation.Add(dRot);

                            // Shadow images are built only for kept labels, so dropped labels
                            // leave no shadow behind.
                            map.m_listDrawImagesShadow.AddRange(NP[i].JYC(image));

                            iAdded++;
                        }

                    }
                }

                // Shadows are drawn before the labels so that the labels appear on top of them.
                if (map.m_listDrawImagesShadow != null && 0 < map.m_listDrawImagesShadow.Count)
                {
                    m_rd.DrawShadowImagesRotated(map.m_listDrawImagesShadow);
                }

                if (map.m_listDrawImagesShadow != null)
                {
                    m_rd.DrawShadowImagesRotated(map.m_listDrawImages);
                }
            }
            else
            {
                // When overlap is allowed, shadows are rebuilt for every label on each call and
                // nothing is cached on the map.
                List<A.GH> listShadow = new List<A.GH>(iImages*8);
                for (int i = 0; i < iImages; i++)
                {
                    A.GH image = KP[i];
                    RectangleF rctImage = LP[i];
                    int ilayerIndex = OP[i];

                    listShadow.AddRange(NP[i].JYC(image));
                }

                if (0 < listShadow.Count)
                {
                    m_rd.DrawShadowImagesRotated(listShadow);
                }

                // All label images in KP are drawn after their shadows.
                m_rd.DrawShadowImagesRotated(KP);
            }

            if (m_viewXY.m_map.m_mouseOverHighLight == MouseOverHighlight.Blink && m_viewXY.m_map.m_regionMouseOver != null)
            {
                // OM is advanced by one per call only in Blink mode while a region is hovered;
                // other modes leave it unchanged.
                OM++;
            }


            // The method ends with antialiasing off, whatever the state was on entry.
            m_rd.SetRenderState(false);
        }

        /// <summary>
        /// Fill graph background.
        /// </summary>
        private void GGC()
        {
            // Without an XY view there is no graph area to fill.
            if (m_viewXY == null)
                return;

            // The fill covers the graph dimensions and is clipped to m_rectGraphDimensionsClip,
            // which IGC sets and then restores.
            IGC(new RectangleF(m_viewXY.m_rectGraphDimensions.X, m_viewXY.m_rectGraphDimensions.Y, m_viewXY.m_rectGraphDimensions.Width, m_viewXY.m_rectGraphDimensions.Height), m_viewXY.m_fillGraph, true, m_viewXY.m_rectGraphDimensionsClip);
        }

        /// <summary>
        /// Draw graph border around graph bounding box.
        /// </summary>
        private void HGC()
        {
            // The border style is rebuilt on every call from the view's border colour: 1 pixel
            // wide, solid, not antialiased.
            LineStyle lineStyle = new LineStyle((IChartNode)null);
            lineStyle.m_color = m_viewXY.m_colorGraphBorder;
            lineStyle.m_fWidth = 1f;
            lineStyle.m_enumPattern = LinePattern.Solid;
            lineStyle.m_enumAntiAliasing = LineAntialias.None;
            lineStyle.m_enumJointMitering = LineJointMitering.Mitered;


            // The eight points form four start and end pairs for the top, bottom, left and right
            // edges. The bottom and right edges are placed at Bottom - 1 and Right - 1 so they
            // stay inside the rectangle; for example, X 0 with width 100 puts the right edge at x
            // 99. The side edges start at Top + 1.
            PointFloat[] aPointFTop = new PointFloat[8];
            aPointFTop[0] = new PointFloat((float)m_viewXY.m_rectGraphDimensions.Left, (float)m_viewXY.m_rectGraphDimensions.Top);
            aPointFTop[1] = new PointFloat((float)m_viewXY.m_rectGraphDimensions.Right, (float)m_viewXY.m_rectGraphDimensions.Top);
            aPointFTop[2] = new PointFloat((float)m_viewXY.m_rectGraphDimensions.Left, (float)(m_viewXY.m_rectGraphDimensions.Bottom - 1));
            aPointFTop[3] = new PointFloat((float)m_viewXY.m_rectGraphDimensions.Right, (float)(m_viewXY.m_rectGraphDimensions.Bottom - 1));
            aPointFTop[4] = new PointFloat((float)m_viewXY.m_rectGraphDimensions.Left, (float)(m_viewXY.m_rectGraphDimensions.Top + 1));
            aPointFTop[5] = new PointFloat((float)m_viewXY.m_rectGraphDimensions.Left, (float)(m_viewXY.m_rectGraphDimensions.Bottom - 1));
            aPointFTop[6] = new PointFloat((float)(m_viewXY.m_rectGraphDimensions.Right - 1), (float)(m_viewXY.m_rectGraphDimensions.Top + 1));
            aPointFTop[7] = new PointFloat((float)(m_viewXY.m_rectGraphDimensions.Right - 1), (float)(m_viewXY.m_rectGraphDimensions.Bottom - 1));

            PointFloat[] aPointF = aPointFTop;

            // Antialiasing is turned off so the 1-pixel edges fall on whole pixels.
            m_rd.SetRenderState(false);
            m_rd.DrawLineStrip(m_rd.CreateLineStripCache(aPointF, true, lineStyle, true,false));
        }



        /// <summary>
        /// Fill rectangle.
        /// </summary>
        /// <param name="rect">Rectangle.</param>
        /// <param name="fill">Fill.</param>
        /// <param name="bClip">Clip fill to whole graph area.</param>
        /// <param name="rectClip">Clip rectangle.</param>
        private void IGC(RectangleF rect, Fill fill, bool bClip, RectangleF rectClip)
        {
            // Nothing is drawn without a renderer or a fill, or when the fill style is None.
            if (m_rd == null || fill == null)
                return;

            if (fill.m_enumStyle == RectFillStyle.None)
                return;
            
            #region CLIP
            // The clip is saved and restored around the colour or gradient fill; the bitmap stage
            // below repeats the save and restore on its own.
            RectangleF rctOldClip = Rectangle.Empty;
            if (bClip)
            {
                rctOldClip = m_rd.GetClipRect();
                m_rd.SetClipRect(rectClip);
            }
            #endregion

           //fill with color or gradient
           PZB(rect, 0d, fill, true, bClip);
            


            #region CLIP
            if (bClip)
            {
                m_rd.SetClipRect(rctOldClip);
            }
            #endregion

            
            // A bitmap is drawn after the colour or gradient fill, so it lies on top of it.
            if (fill.m_enumStyle == RectFillStyle.Bitmap)
            {
                #region CLIP
                RectangleF rctFillImageOldClip = Rectangle.Empty;
                if (bClip)
                {
                    rctFillImageOldClip = m_rd.GetClipRect();
                    m_rd.SetClipRect(rectClip);
                }
                #endregion


                #region DYNAMIC TEXTURE
                // The texture is created on first use and again when the renderer reports it
                // disposed; it is stored on the fill so later calls reuse it.
                if (fill.m_bitmapFill.m_directTexture == null || m_rd.CheckIfTextureIsDisposed(fill.m_bitmapFill.m_directTexture))
                {
                    fill.m_bitmapFill.m_directTexture = m_rd.DirectTextureFromBitmap(fill.m_bitmapFill.m_image, fill.m_bitmapFill.m_btImageAlpha, false);
                }
                #endregion

                #region BITMAP FILL
                // The destination is truncated to whole pixels; for example, (10.7, 5.2, 30.9,
                // 20.5) becomes (10, 5, 30, 20).
                Rectangle rct = new Rectangle((int)rect.Left, (int)rect.Top, (int)rect.Width, (int)rect.Height);

                
                if(m_renderOptions.m_uiAntiAliasLevel != 0)
                {
                    // The cast maps the fill's smoothing filter numerically onto the Direct3D
                    // texture filter; the filter is applied only when the antialias level is not
                    // 0.
                    m_rd.Device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MinFilter, (SharpDX.Direct3D9.TextureFilter)fill.m_bitmapSmoothingFilter);
                    m_rd.Device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MagFilter, (SharpDX.Direct3D9.TextureFilter)fill.m_bitmapSmoothingFilter);
                }


                m_rd.DrawImageInRectangle(rct, rect, fill.m_bitmapFill.m_directTexture, fill.m_bitmapFill.m_enumLayout, fill.m_bitmapFill.m_fScaleFactorX, fill.m_bitmapFill.m_fScaleFactorY, fill.m_bitmapFill.m_imageTintColor, 0d, 0f);

                if(m_renderOptions.m_uiAntiAliasLevel != 0)
                {
                    // The filters are reset to None rather than to their previous values.
                    m_rd.Device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MinFilter, SharpDX.Direct3D9.TextureFilter.None);
                    m_rd.Device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MagFilter, SharpDX.Direct3D9.TextureFilter.None);
                }


                #endregion
                #region CLIP
                if (bClip)
                {
                    m_rd.SetClipRect(rctFillImageOldClip);
                }
                #endregion
            }
        }

        /// <summary>
        /// Fill rectangle.
        /// </summary>
        /// <param name="rect">Rectangle.</param>
        /// <param name="pointFCenter">Center point.</param>
        /// <param name="fill">Fill.</param>
        /// <param name="bClip">Clip fill to whole graph area.</param>
        /// <param name="rectClip">Clip rectangle.</param>
        /// <param name="dRotation">Rotation.</param>
        /// <param name="borderType">Border type.</param>
        /// <param name="fBorderWidth">Border width.</param>
        /// <param name="borderColor">Border color.</param>
        /// <param name="colorLight">Light color of 3D effect.</param>
        /// <param name="bGlass">Whether to apply Glass border effect.</param>
        internal void JGC(RectangleF rect, PointFloat pointFCenter, Fill fill, bool bClip, RectangleF rectClip, double dRotation, BorderType borderType, float fBorderWidth, Color borderColor, Color colorLight, bool bGlass)
        {
            // The call does nothing without a renderer, or when there is no fill and no visible
            // border; for example, fill style None with an Inner border of width 0 returns at
            // once.
            if ( (m_rd == null) || ((fill.m_enumStyle == RectFillStyle.None) && ((borderType == BorderType.None) || (fBorderWidth <= 0)))   )
                return;

           #region CLIP
           RectangleF rctOldClip = Rectangle.Empty;
           if(bClip)
           {
               rctOldClip = m_rd.GetClipRect();
               m_rd.SetClipRect(rectClip);
           }
           #endregion

            if(fill.m_enumStyle != RectFillStyle.None)
            {
                // The fill is rotated about pointFCenter, and the last argument is false when the
                // glass effect is on.
                PZB(rect, pointFCenter, dRotation, fill, true, !bGlass);
            }

            // With an Inner border of positive width, each side of the bitmap size is raised to at
            // least 1; for example, a 0.5 by 20 rectangle gives 1 by 20, and 0.3 by 0.4 gives 1 by
            // 1.
            SizeFloat sizeBitmap = new SizeFloat(rect.Width, rect.Height);
            if(borderType != BorderType.None && 0 < fBorderWidth && borderType == BorderType.Inner)
            {
                if(rect.Width < 1f && rect.Height < 1f)
                {
                    sizeBitmap = new SizeFloat(1f,1f);
                }
                else if(rect.Width < 1f)
                {
                    sizeBitmap = new SizeFloat(1f,rect.Height);
                }
                else if(rect.Height < 1f)
                {
                    sizeBitmap = new SizeFloat(rect.Width,1f);
                }
            }
            
            #region CLIP
            // The clip is restored before the bitmap and border, so the border drawn at the end is
            // not clipped by rectClip.
            if(bClip)
            {
                m_rd.SetClipRect(rctOldClip);
            }
            #endregion

            if (fill.m_enumStyle == RectFillStyle.Bitmap && fill.m_bitmapFill != null )
            {
                #region CLIP
                RectangleF rctFillImageOldClip = Rectangle.Empty;
                if(bClip)
                {
                    rctFillImageOldClip = m_rd.GetClipRect();
                    m_rd.SetClipRect(rectClip);
                }
                #endregion


                #region DYNAMIC TEXTURE
                if(fill.m_bitmapFill.m_directTexture == null || m_rd.CheckIfTextureIsDisposed(fill.m_bitmapFill.m_directTexture))
                {
                    fill.m_bitmapFill.m_directTexture = m_rd.DirectTextureFromBitmap(fill.m_bitmapFill.m_image, fill.m_bitmapFill.m_btImageAlpha, false);
                }
                #endregion

                #region BITMAP FILL
                // Unlike IGC, the filters are changed only when the fill actually asks for
                // smoothing and the antialias level is not 0.
                if(fill.m_bitmapSmoothingFilter != SmoothingFilter.None && m_renderOptions.m_uiAntiAliasLevel != 0)
                {
                    m_rd.Device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MinFilter, (SharpDX.Direct3D9.TextureFilter)fill.m_bitmapSmoothingFilter);
                    m_rd.Device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MagFilter, (SharpDX.Direct3D9.TextureFilter)fill.m_bitmapSmoothingFilter);
                }

                // Only an Inner border passes its width to the bitmap draw; every other border
                // type passes 0.
                float fBorderWidthBmp = 0;
                if(borderType == BorderType.Inner)
                    fBorderWidthBmp = fBorderWidth;
                
                // ScaledToFit draws about the bitmap's own centre, so the rectangle centre is
                // shifted by the pivot's offset after rotation. With pointFCenter (0, 0.5), width
                // 100 and no rotation, the offset is (50, 0) and the centre moves 50 to the right;
                // with (0.5, 1) and height 40, the Y offset is 20 and is subtracted from the
                // centre Y.
                if(fill.m_bitmapFill.m_enumLayout == BitmapFillLayout.ScaledToFit)
                {
                    PointFloat pointFCenterBitmap = new PointFloat(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);

                    PointFloat pointFCenterOffset = new PointFloat((0.5f - pointFCenter.X) * rect.Width, (pointFCenter.Y - 0.5f) * rect.Height);
                    PointFloat pointFCenterOffsetRotated = ChartTools.Rotate(new PointFloat(pointFCenterOffset.X, pointFCenterOffset.Y),  MathRoutines.DegreesAsRadians(dRotation));
                    // The rotated offset is truncated to whole pixels, so 50.7 becomes 50.
                    pointFCenterBitmap.X += (int)pointFCenterOffsetRotated.X;
                    pointFCenterBitmap.Y -= (int)pointFCenterOffsetRotated.Y;

                    m_rd.DrawImageInRectangle(new PointFloat(0.5f,0.5f), pointFCenterBitmap, sizeBitmap, fill.m_bitmapFill.m_directTexture, fill.m_bitmapFill.m_enumLayout, fill.m_bitmapFill.m_fScaleFactorX, fill.m_bitmapFill.m_fScaleFactorY, fill.m_bitmapFill.m_imageTintColor, dRotation , fBorderWidthBmp);
                }
                else
                {
                    // Other layouts pass the caller's pivot and the rectangle centre unchanged,
                    // and the renderer rotates about that pivot.
                    PointFloat pointFCenterBitmap = new PointFloat(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);

                    m_rd.DrawImageInRectangle(pointFCenter, pointFCenterBitmap, sizeBitmap, fill.m_bitmapFill.m_directTexture, fill.m_bitmapFill.m_enumLayout, fill.m_bitmapFill.m_fScaleFactorX, fill.m_bitmapFill.m_fScaleFactorY, fill.m_bitmapFill.m_imageTintColor, dRotation,fBorderWidthBmp);
                }

                if(fill.m_bitmapSmoothingFilter != SmoothingFilter.None && m_renderOptions.m_uiAntiAliasLevel != 0)
                {
                    m_rd.Device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MinFilter, SharpDX.Direct3D9.TextureFilter.None);
                    m_rd.Device.SetSamplerState(0, SharpDX.Direct3D9.SamplerState.MagFilter, SharpDX.Direct3D9.TextureFilter.None);
                }
                #endregion

                #region CLIP
                if(bClip)
                {
                    m_rd.SetClipRect(rctFillImageOldClip);
                }
                #endregion
            }

            //custom border
            if(borderType != BorderType.None && 0 < fBorderWidth)
            {
                // The border is drawn last, over the fill and bitmap, using the same pivot and
                // rotation as the fill.
                m_rd.DrawRectBorder3D(rect,pointFCenter,dRotation,borderType,fBorderWidth,borderColor,colorLight);
            }


        }



        /// <summary>
        /// Draw event marker.
        /// </summary>
        /// <param name="pointGraph">Position on graph.</param>
        /// <param name="pointPivoting">Pivot point of rectangle.</param>
        /// <param name="size">Size.</param>
        /// <param name="eventMarkerFill">Fill.</param>
        /// <param name="bClipToGraph">Clip to graph area.</param>
        /// <param name="dRotation">Rotation.</param>
        /// <param name="borderType">Border type</param>
        /// <param name="fBorderWidth">Border width.</param>
        /// <param name="borderColor">Border color.</param>
        /// <param name="lightColor">Color of 3D effect light edge.</param>
        private void KGC(PointInt pointGraph, PointFloat pointPivoting, SizeInt size, EventMarkerFill eventMarkerFill, bool bClipToGraph, double dRotation, BorderType borderType, float fBorderWidth, Color borderColor, Color lightColor)
        {
            // As in JGC, the call returns when there is no renderer, or when there is no fill and
            // no visible border.
            if ( (m_rd == null) || ((eventMarkerFill.m_enumStyle == RectFillStyle.None) && ((borderType == BorderType.None) || (fBorderWidth <= 0)))  )
                return;



            #region CLIP
            RectangleF rctOldClip = Rectangle.Empty;
            if(bClipToGraph)
            {
                rctOldClip = m_rd.GetClipRect();
                // Unlike GGC, the clip here is the full graph dimensions, not
                // m_rectGraphDimensionsClip.
                m_rd.SetClipRect(new RectangleF(m_viewXY.m_rectGraphDimensions.X, m_viewXY.m_rectGraphDimensions.Y, m_viewXY.m_rectGraphDimensions.Width, m_viewXY.m_rectGraphDimensions.Height));
            }
            #endregion

            Color fillColor = eventMarkerFill.m_color;
            Color fillColorGradient = eventMarkerFill.m_colorGradient;
            Direction dirGradient = eventMarkerFill.m_enumGradientDirection;
            // With style None the fill colour becomes transparent and the gradient direction None,
            // so DrawEventMarker draws only the border.
            if(eventMarkerFill.m_enumStyle == RectFillStyle.None)
            {
                fillColor = Color.Transparent;
                dirGradient = Direction.None;
            }

            m_rd.DrawEventMarker(pointPivoting, pointGraph, size,
                fillColor, fillColorGradient, dirGradient,
                dRotation,
                borderType, fBorderWidth, borderColor, lightColor);

            #region CLIP
            if(bClipToGraph)
            {
                m_rd.SetClipRect(rctOldClip);
            }
            #endregion

            // A bitmap is drawn after the marker itself, under its own clip save and restore.
            if(eventMarkerFill.m_enumStyle == RectFillStyle.Bitmap)
            {
                #region CLIP
                RectangleF rctFillImageOldClip = Rectangle.Empty;
                if(bClipToGraph)
                {
                    rctFillImageOldClip = m_rd.GetClipRect();
                    m_rd.SetClipRect(new RectangleF(m_viewXY.m_rectGraphDimensions.X, m_viewXY.m_rectGraphDimensions.Y, m_viewXY.m_rectGraphDimensions.Width, m_viewXY.m_rectGraphDimensions.Height));
                }
                #endregion


                #region DYNAMIC TEXTURE
                // The texture is created on first use and again when the renderer reports it
                // disposed, and is cached on the marker fill.
                if(eventMarkerFill.m_bitmapFill.m_directTexture == null || m_rd.CheckIfTextureIsDisposed(eventMarkerFill.m_bitmapFill.m_directTexture))
                {
                    eventMarkerFill.m_bitmapFill.m_directTexture = m_rd.DirectTextureFromBitmap(eventMarkerFill.m_bitmapFill.m_image, eventMarkerFill.m_bitmapFill.m_btImageAlpha, false);
                }
                #endregion

                #region BITMAP FILL
                // Only an Inner border passes its width to the bitmap draw; every other border
                // type passes 0.
                float fBorderWidthBmp = 0;
                if(borderType == BorderType.Inner)
                    fBorderWidthBmp = fBorderWidth;

                PointFloat pointTL = new PointFloat(pointGraph.X, pointGraph.Y);
                SizeFloat sizeBitmap = new SizeFloat(size.Width, size.Height);
                // The bitmap is placed at pointGraph, pivots on pointPivoting and is rotated by
                // dRotation, the same values passed to DrawEventMarker.
                m_rd.DrawImageInRectangle(pointPivoting, pointTL, sizeBitmap, eventMarkerFill.m_bitmapFill.m_directTexture, eventMarkerFill.m_bitmapFill.m_enumLayout, eventMarkerFill.m_bitmapFill.m_fScaleFactorX, eventMarkerFill.m_bitmapFill.m_fScaleFactorY, eventMarkerFill.m_bitmapFill.m_imageTintColor, dRotation, fBorderWidthBmp);
                #endregion

                #region CLIP
                if(bClipToGraph)
                {
                    m_rd.SetClipRect(rctFillImageOldClip);
                }
                #endregion
            }
        }


    }
}
