/*
 * Draws the persistent series rendering layers, stock stick series and error bars through the
 * render device m_rd, all as one partial part of the chart control. Each intensity layer keeps two
 * textures, m_iTextureBackgroundDrawn and m_iFBTemp_FASTDATA;
 * UpdateSeriesRenderingTextureForIntensity blends a new frame into one and then swaps them, and
 * DecodeSingleLayp later puts the drawn texture on the current target, through a palette decoding
 * effect and optionally FXAA. GetMaxCustom1Count gives both of these paths the same
 * decoding-effect parameter. Error bars are built in two stages: CreateErrorBarDrawData appends
 * line draw data to per-series lists, and RenderErrorBar merges those lists and draws the result.
 * The Y rounding helpers carry a per-series fractional remainder from one call to the next.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        #region OPTIMIZED RENDERING - rendering intensity series to render texture

        /// <summary>
        /// Blends the layer's drawn texture into a fresh target, swaps the two textures, and then
        /// restores the saved target m_tempRenderTarget and the clip rect wtenv. Nothing happens
        /// unless the device exists, is valid and wteie equals mvkds.vcdup. For a layer that is not
        /// an intensity layer, only the restore runs, preceded by EndScene when wteja is 9.
        /// </summary>
        internal void UpdateSeriesRenderingTextureForIntensity(Views.ViewXY.PersistentSeriesRenderingLayerBase layer)
        {
            if (m_rd != null && m_rd.IsValidDevice() && wteie == mvkds.vcdup)
            {
                if (layer is Views.ViewXY.PersistentSeriesRenderingIntensityLayer)
                {
                    Views.ViewXY.PersistentSeriesRenderingIntensityLayer intensityLayer = (Views.ViewXY.PersistentSeriesRenderingIntensityLayer)layer;
                    int width = wtefr;
                    int height = wtefq;

                    // Ends the current scene before the render target is switched;
                    // StartDrawingFrame reopens it once the temp texture is the target.
                    if (intensityLayer.m_bUseBeginSceneEndScene)
                    {
                        m_rd.EndScene();
                    }

                    // A temp texture that exists but no longer matches the size wtefr by wtefq is
                    // freed here, so the next check recreates it at the current size.
                    if (0 <= intensityLayer.m_iFBTemp_FASTDATA && !m_rd.IsTextureDisposed(intensityLayer.m_iFBTemp_FASTDATA) && !m_rd.TextureSizeMatch(intensityLayer.m_iFBTemp_FASTDATA, wtefr, wtefq))
                    {
                        ExtensionsClass.FreeTextureSafe(this, ref intensityLayer.m_iFBTemp_FASTDATA);
                    }
                    // Covers both a handle that was never created (negative) and one freed above
                    // or disposed elsewhere.
                    if (intensityLayer.m_iFBTemp_FASTDATA < 0 || m_rd.IsTextureDisposed(intensityLayer.m_iFBTemp_FASTDATA))
                    {
                        intensityLayer.m_iFBTemp_FASTDATA = m_rd.CreateRenderTargetTexture(wtefr, wtefq);
                    }

                    if (intensityLayer.m_bUseEncodeEffect)
                    {
                        // The parameter is the largest palette step count across all intensity
                        // layers, the same value DecodeSingleLayp is given, so both paths ask
                        // LoadEffect for the same variant.
                        int maxCustom1Count = GetMaxCustom1Count();
                        m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.UseDecodingShader, new int[] { maxCustom1Count }));
                        // If the effect fails to load, no drawing and no texture swap happen; only
                        // the saved render target and the clip rect are restored.
                        if (!m_rd.CurrentEffectLoaded())
                        {
                            // On a failed load, the only steps taken are restoring the saved
                            // target, freeing it under the same wteja 9 rule as the normal exit,
                            // and resetting the clip.
                            m_rd.SetRenderTarget(0, ref layer.m_tempRenderTarget, false);
                            if (!m_rd.UseAuxSurface() && !m_rd.UseSaveSurface() && 0 <= layer.m_tempRenderTarget && wteja == 9)
                            {
                                ExtensionsClass.FreeTextureSafe(this, ref layer.m_tempRenderTarget);
                            }
                            m_rd.SetClipRect(wtenv);
                            return;
                        }

                        // The temp texture becomes the output; the currently drawn texture is
                        // bound below as an effect input, so the previous frame is read while the
                        // new one is written.
                        m_rd.SetRenderTarget(0, ref intensityLayer.m_iFBTemp_FASTDATA, false);
                        if (intensityLayer.m_bUseBeginSceneEndScene)
                        {
                            m_rd.StartDrawingFrame(false);
                        }
                        m_rd.Clear(layer.m_clearColor, 0f, 0);

                        // Effect parameter and technique names are fetched from StringTable by key
                        // and passed on as they stand.
                        m_rd.CurrentEffectSetTexture(StringTable.Get(7256), intensityLayer.m_iTextureBackgroundDrawn);
                        m_rd.CurrentEffectSetTexture(StringTable.Get(7211), intensityLayer.m_iFBLastTempID);
                        m_rd.CurrentEffectSetTechnique(StringTable.Get(7229));
                        m_rd.CurrentEffectSetValue(StringTable.Get(7187), (float)intensityLayer.m_dHistoryIntensityFactor);

                        // The palette top is the last internal step's maximum, so
                        // m_listStepsInternal must hold at least one step here.
                        double maxValue = intensityLayer.m_palette.m_listStepsInternal[intensityLayer.m_palette.m_listStepsInternal.Count - 1].m_dMaxValue;
                        double minValue = intensityLayer.m_palette.m_dMinValue;
                        double newTraceIntensity = intensityLayer.m_dNewTraceIntensity;
                        // The new trace intensity is divided by maxValue, not by the range, and
                        // then clamped to 0..1. For example, with min 20, max 100 and an intensity
                        // of 50, the value is 0.5, while an intensity of 150 gives 1.5, which is
                        // clamped to 1. When max equals min, the raw value is kept and only
                        // clamped.
                        if (maxValue - minValue != 0d)
                        {
                            newTraceIntensity = intensityLayer.m_dNewTraceIntensity / maxValue;
                        }
                        if (newTraceIntensity > 1d)
                        {
                            newTraceIntensity = 1d;
                        }
                        if (newTraceIntensity < 0d)
                        {
                            newTraceIntensity = 0d;
                        }
                        m_rd.CurrentEffectSetValue(StringTable.Get(7410), (float)newTraceIntensity);

                        m_rd.CurrentEffectCommitChanges();
                        m_rd.CurrentEffectBegin();
                        m_rd.CurrentEffectBeginPass(0);
                    }
                    else
                    {
                        // Without the encode effect, the temp target is only cleared and the drawn
                        // texture is copied into it unchanged.
                        m_rd.SetRenderTarget(0, ref intensityLayer.m_iFBTemp_FASTDATA, false);
                        if (intensityLayer.m_bUseBeginSceneEndScene)
                        {
                            m_rd.StartDrawingFrame(false);
                        }
                        m_rd.Clear(layer.m_clearColor, 0f, 0);
                    }

                    // When wteja is 9 the quad spans width-1 by height-1, otherwise the full size;
                    // DecodeSingleLayp applies the same one-pixel rule.
                    if (wteja == 9)
                    {
                        m_rd.DrawTexture(layer.m_iTextureBackgroundDrawn, 0, 0, width - 1, height - 1);
                    }
                    else
                    {
                        m_rd.DrawTexture(layer.m_iTextureBackgroundDrawn, 0, 0, width, height);
                    }

                    if (intensityLayer.m_bUseEncodeEffect)
                    {
                        m_rd.CurrentEffectEndPass();
                        m_rd.CurrentEffectEnd();
                    }
                    // Closes the scene opened on the temp target before any target is restored.
                    if (intensityLayer.m_bUseBeginSceneEndScene)
                    {
                        m_rd.EndScene();
                    }

                    // The freshly written temp texture becomes the drawn texture and the old drawn
                    // texture becomes the next temp target, so with a stable size no texture is
                    // created per frame.
                    int swapTexture = intensityLayer.m_iTextureBackgroundDrawn;
                    intensityLayer.m_iTextureBackgroundDrawn = intensityLayer.m_iFBTemp_FASTDATA;
                    intensityLayer.m_iFBTemp_FASTDATA = swapTexture;
                }
                else if (wteja == 9)
                {
                    m_rd.EndScene();
                }

                // Restores the saved target. When wteja is 9 and neither the aux nor the save
                // surface is in use, that saved texture is freed right after being restored.
                m_rd.SetRenderTarget(0, ref layer.m_tempRenderTarget, false);
                if (wteja == 9 && !m_rd.UseAuxSurface() && !m_rd.UseSaveSurface() && 0 <= layer.m_tempRenderTarget)
                {
                    ExtensionsClass.FreeTextureSafe(this, ref layer.m_tempRenderTarget);
                }
                m_rd.SetClipRect(wtenv);
            }
        }

        /// <summary>
        /// Splits the list into high-low series and other point-line series, then calculates and
        /// renders each group over the full X axis range m_dMinimum to m_dMaximum. It needs a
        /// device, wteie equal to mvkds.vcdup, and a non-null axis. High-low series are rendered
        /// first, so the other series draw over them.
        /// </summary>
        internal void RenderSeriesToPersistentLayer(List<SeriesXY.PointLineSeriesBase> seriesList, AxisX axisX)
        {
            if (m_rd != null && wteie == mvkds.vcdup && axisX != null)
            {
                List<SeriesXY.HighLowSeriesBase> highLowSeries = new List<SeriesXY.HighLowSeriesBase>();
                List<SeriesXY.PointLineSeriesBase> pointLineSeries = new List<SeriesXY.PointLineSeriesBase>();

                // Any HighLowSeriesBase subtype goes to the first group; the order within each
                // group follows seriesList.
                foreach (SeriesXY.PointLineSeriesBase series in seriesList)
                {
                    if (series is SeriesXY.HighLowSeriesBase)
                    {
                        highLowSeries.Add((SeriesXY.HighLowSeriesBase)series);
                    }
                    else
                    {
                        pointLineSeries.Add(series);
                    }
                }

                if (highLowSeries.Count > 0)
                {
                    CalculateHighLowSeries(highLowSeries, 1, axisX.m_dMinimum, 0, axisX.m_dMinimum, axisX.m_dMaximum);
                    RenderHighLowSeries(highLowSeries, 0, axisX, axisX.m_dMinimum, axisX.m_dMaximum, true, 1);
                }

                if (pointLineSeries.Count > 0)
                {
                    bool reversedX = axisX.m_bReversed;
                    // Only the point-line path passes the axis reversal flag to its calculation
                    // step.
                    CalculatePointLineSeries(pointLineSeries, 1, axisX.m_dMinimum, 0, axisX.m_dMinimum, axisX.m_dMaximum, reversedX);
                    RenderPointLineSeries(pointLineSeries, 0, axisX, axisX.m_dMinimum, axisX.m_dMaximum, true, 1, -1);
                }
            }
        }
        #endregion

        /// <summary>
        /// Draws the stock series of m_viewXY whose m_bBehindLineSeries equals drawBehindLineSeries
        /// and whose X axis is axisX. Each one gets its own clip rect, an optional stencil mask for
        /// coloured sticks, and its error bars. The axis clip rect is restored at the end. It
        /// returns early when there is no device or no stock series at all.
        /// </summary>
        private void DrawStockStickSeriesWithoutAxes(AxisX axisX, double axisXRenderStart, double axisXRenderSize, int directionX, double axisYRenderStart, int directionY, bool drawBehindLineSeries)
        {
            if (m_rd == null)
                return;

            int count = m_viewXY.m_listStockStickSeries.Count;
            if (count < 1)
                return;

            // The total series count is only a capacity bound; the filtered list may be shorter.
            IList<SeriesXY.StockSeries> listSeries = new List<SeriesXY.StockSeries>(count);

            foreach (SeriesXY.StockSeries ss in m_viewXY.m_listStockStickSeries)
            {
                if (drawBehindLineSeries == ss.m_bBehindLineSeries)
                {
                    listSeries.Add(ss);
                }
            }

            // The order check runs on the filtered list before anything is drawn.
            VerifyStockStickOrder(listSeries, directionY, axisYRenderStart, directionX, axisX, axisXRenderStart, axisXRenderSize);

            //
            // RENDER ALL SERIES WITHOUT AXES
            //
            RectangleRD clipRect;
            // A directionX of 0 selects the clip stored for the X direction; any other value
            // selects the Y one.
            if (directionX == 0)
                clipRect = axisX.m_rdOldClip_SeriesX;
            else
                clipRect = axisX.m_rdOldClip_SeriesY;

            bool reversedX = axisX.m_bReversed;
            // Layered is assumed when the view has no axis layout, and that disables the
            // per-segment Y clipping below.
            YAxesLayout yAxesLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
                yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

            foreach (SeriesXY.StockSeries stockStickSeries in listSeries)
            {
                // Series bound to another X axis, or with no Y axis, are skipped entirely, error
                // bars included.
                if (stockStickSeries.m_axisX == axisX && stockStickSeries.m_axisY != null)
                {
                    float graphSegmentTop;
                    float graphSegmentHeight;
                    stockStickSeries.m_axisY.GetGraphSegmentTopAndHeight(out graphSegmentTop, out graphSegmentHeight);

                    RectangleRD tempClipRect = clipRect;
                    RectangleRD seriesClipRect = clipRect;

                    // NOTE: Series segment scaling
                    if (directionX == 0 && reversedX)
                    {
                        // For a horizontal, reversed X axis, the clip narrows to the axis's own
                        // segment area, but only while m_iSegmentIndex is a valid index; otherwise
                        // the full clip stays.
                        if (0 <= axisX.m_iSegmentIndex)
                        {
                            if (axisX.m_iSegmentIndex < axisX.m_axisXLayout.m_listSegments.Count)
                            {
                                RectangleRD r = axisX.m_axisXLayout.m_listSegments[axisX.m_iSegmentIndex].m_rdSegmentRenderArea;
                                r.Intersect(seriesClipRect);
                                seriesClipRect = r;
                            }
                        }
                    }

                    if (stockStickSeries.m_bLimitYToStackSegment)
                    {
                        // The Y axis graph segment limits the clip only in the Stacked and
                        // Segmented layouts; in Layered, seriesClipRect is used unchanged.
                        if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
                        {
                            tempClipRect = new RectangleRD((float)seriesClipRect.Left, graphSegmentTop, seriesClipRect.Width, graphSegmentHeight);
                            tempClipRect.Intersect(seriesClipRect);
                            m_rd.SetClipRect(tempClipRect);
                        }
                        else
                            m_rd.SetClipRect(seriesClipRect);
                    }
                    else
                        m_rd.SetClipRect(seriesClipRect);

                    if (stockStickSeries.m_coloredStickData != null)
                    {
                        // For coloured sticks, the stencil is cleared, wtemm is written into it,
                        // and the shadow clip area is removed from it before the sticks draw; it
                        // is disabled again after drawing.
                        m_rd.ClearStencil(wteif, 0);
                        m_rd.DrawDataAsStencil(wtemm);

                        DrawData shadowClipArea = RenderStockStickSeriesShadowsClipArea(stockStickSeries, axisXRenderStart, axisXRenderSize, graphSegmentTop, graphSegmentHeight);
                        m_rd.ClearDataFromStencil(shadowClipArea);
                        // The shadow clip data is needed only for the stencil update, so it is
                        // disposed immediately.
                        DrawData.Dispose(shadowClipArea);
                    }
                    else
                    {
                        // Without coloured stick data, any stencil left on the series is dropped.
                        stockStickSeries.m_stockStickStencil = null;
                    }

                    RenderStockStickSeries(directionX, stockStickSeries, seriesClipRect);

                    if (stockStickSeries.m_coloredStickData != null)
                        m_rd.DisableStencil();

                    // RESET THE CLIP RECT
                    m_rd.SetClipRect(tempClipRect);

                    RenderErrorBar(axisXRenderStart, axisXRenderSize, stockStickSeries, directionX, directionY);
                }
            }
            // Restores the axis clip once, after all matching series are drawn.
            m_rd.SetClipRect(clipRect);
        }

        /// <summary>
        /// Returns the largest m_listSteps count among intensity layers, or 0 when there are none
        /// or their palettes or step lists are null. For example, layers with 3 and 7 steps give 7.
        /// It counts m_listSteps, while the drawing code reads m_listStepsInternal.
        /// </summary>
        private int GetMaxCustom1Count()
        {
            int maxCus1 = 0;
            foreach (Views.ViewXY.PersistentSeriesRenderingLayerBase layer in m_viewXY.m_listBasePersistentSeriesRenderingLayers)
            {
                if (layer is Views.ViewXY.PersistentSeriesRenderingIntensityLayer)
                {
                    Views.ViewXY.PersistentSeriesRenderingIntensityLayer intDataLayer = (Views.ViewXY.PersistentSeriesRenderingIntensityLayer)layer;
                    int pstep = 0;
                    if (intDataLayer.m_palette != null && intDataLayer.m_palette.m_listSteps != null)
                    {
                        pstep = intDataLayer.m_palette.m_listSteps.Count;
                    }
                    if (pstep > maxCus1)
                    {
                        maxCus1 = pstep;
                    }
                }
            }
            return maxCus1;
        }

        /// <summary>
        /// Draws the layer's drawn texture onto the current target. An intensity layer with
        /// m_bUseDecodeEffect and a non-negative m_iFBLastTempID goes through the palette decoding
        /// shader. If it also uses anti-aliasing, it is first decoded into m_iFBTemp_FASTDATA, and
        /// that texture is then drawn back through FXAA. Other layers draw the texture directly,
        /// through FXAA when m_bAntiAliasing is set. Any exception is swallowed; the rest of the
        /// draw is then skipped and m_bTexturePresentedOnBackbufferAtLeastOnce is not set.
        /// </summary>
        void DecodeSingleLayp(Views.ViewXY.PersistentSeriesRenderingLayerBase layer, int currentCustom1Count)
        {
            try
            {
                bool reqAlias = layer.m_bAntiAliasing;
                bool shader = false;
                int w, h;
                int tId;
                if (layer is Views.ViewXY.PersistentSeriesRenderingIntensityLayer)
                {
                    Views.ViewXY.PersistentSeriesRenderingIntensityLayer iLayer = (Views.ViewXY.PersistentSeriesRenderingIntensityLayer)layer;
                    // Decoding needs both the flag and a valid last-frame texture id.
                    shader = (iLayer.m_bUseDecodeEffect && (iLayer.m_iFBLastTempID >= 0));
                }

                w = layer.m_iWidth;
                h = layer.m_iHeight;
                tId = layer.m_iTextureBackgroundDrawn;

                // Decoding plus anti-aliasing needs two passes, because each pass here sets its
                // own current effect.
                bool needsAASwap = (shader && reqAlias);
                int curRenderTarget = -1;

                // With a negative tId the decode pass is skipped. When shader is true without
                // anti-aliasing, nothing is drawn at all, since the later draw runs only when
                // needsAASwap is true or shader is false.
                if (shader && (tId >= 0))
                {
                    Views.ViewXY.PersistentSeriesRenderingIntensityLayer iLayer = (Views.ViewXY.PersistentSeriesRenderingIntensityLayer)layer;

                    if (needsAASwap)
                    {
                        // Saves the active target so it can be restored after the decode pass
                        // writes into the temp texture.
                        curRenderTarget = m_rd.GetRenderTarget();

                        // Recreates the temp texture at the current size wtefr by wtefq when its
                        // size differs or it is missing or disposed.
                        if (!m_rd.TextureSizeMatch(iLayer.m_iFBTemp_FASTDATA, wtefr, wtefq))
                        {
                            ExtensionsClass.FreeTextureSafe(this, ref iLayer.m_iFBTemp_FASTDATA);
                        }
                        if ((iLayer.m_iFBTemp_FASTDATA == -1) || m_rd.IsTextureDisposed(iLayer.m_iFBTemp_FASTDATA))
                        {
                            iLayer.m_iFBTemp_FASTDATA = m_rd.CreateRenderTargetTexture(wtefr, wtefq);
                        }

                        m_rd.SetRenderTarget(0, ref iLayer.m_iFBTemp_FASTDATA, false);
                        m_rd.Clear(iLayer.m_clearColor, 0, 0);
                    }

                    m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.UseDecodingShader, new int[] { currentCustom1Count }));
                    m_rd.CurrentEffectSetTechnique("ColorPalRGBShared");

                    SetCurrentPaletteEffect(iLayer.m_palette, false);

                    // ---------------------------------------
                    int iExpr = 1;
                    // The shader type is 0 for Gradient palettes and 1 for every other palette
                    // type. It is passed together with the palette minimum and the last internal
                    // step's maximum.
                    if (iLayer.m_palette.m_type == PaletteType.Gradient)
                    {
                        iExpr = 0;
                    }
                    m_rd.CurrentEffectSetValue("type", iExpr);
                    m_rd.CurrentEffectSetValue("PaletteMinimumValue", (Single)iLayer.m_palette.m_dMinValue);
                    m_rd.CurrentEffectSetValue("PaletteMaximumValue", (Single)iLayer.m_palette.m_listStepsInternal[iLayer.m_palette.m_listStepsInternal.Count - 1].m_dMaxValue);

                    m_rd.CurrentEffectCommitChanges();
                    m_rd.CurrentEffectBegin();
                    m_rd.CurrentEffectBeginPass(0);

                    // Same one-pixel reduction when wteja is 9; for example, 800 by 600 becomes
                    // 799 by 599.
                    int adjust = wteja == 9 ? 1 : 0;
                    w = wtefr - adjust;
                    h = wtefq - adjust;

                    m_rd.DrawTexture(tId, 0, 0, w, h);

                    m_rd.CurrentEffectEndPass();
                    m_rd.CurrentEffectEnd();

                    if (needsAASwap)
                    {
                        // Switches back to the target saved before decoding, so the FXAA pass
                        // below writes there.
                        m_rd.SetRenderTarget(0, ref curRenderTarget, true);
                    }
                    // Cleared so the saved id is not used again.
                    curRenderTarget = -1;
                }

                if (reqAlias)
                {
                    m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.UseFXAA, null));
                    m_rd.CurrentEffectSetTechnique("FXAA_TECH");
                    // FXAA receives the size of one pixel in texture coordinates, for example
                    // 1/800 = 0.00125 for a width of 800.
                    m_rd.CurrentEffectSetValue("rt_w", 1.0f / wtefr);
                    m_rd.CurrentEffectSetValue("rt_h", 1.0f / wtefq);
                    m_rd.CurrentEffectCommitChanges();
                    m_rd.CurrentEffectBegin();
                    m_rd.CurrentEffectBeginPass(0);
                }

                // After the two-pass decode, the decoded temp texture is drawn; otherwise the raw
                // drawn texture is.
                int drawTexId = tId;
                if (needsAASwap)
                {
                    drawTexId = ((Views.ViewXY.PersistentSeriesRenderingIntensityLayer)layer).m_iFBTemp_FASTDATA;
                }

                if (needsAASwap || !shader)
                {
                    int adjust = wteja == 9 ? 1 : 0;
                    w = wtefr - adjust;
                    h = wtefq - adjust;
                    m_rd.DrawTexture(drawTexId, 0, 0, w, h);
                }

                if (reqAlias)
                {
                    m_rd.CurrentEffectEndPass();
                    m_rd.CurrentEffectEnd();
                }

                // Reached only when no exception was thrown above.
                layer.m_bTexturePresentedOnBackbufferAtLeastOnce = true;
            }
            catch
            {
            }
        }

        #region RENDER TEXTURES AND INTENSITIES

        /// <summary>
        /// Passes every persistent layer bound to axisX to DecodeSingleLayp in list order, using
        /// one step count computed once for all of them. It does nothing when the layer list is
        /// null.
        /// </summary>
        private void ResolvePaletteMessUpToZeroInSeriesRenderingLayer(AxisX axisX)
        {
            if (m_viewXY.m_listBasePersistentSeriesRenderingLayers != null)
            {
                int maxCustom1Count = GetMaxCustom1Count();
                foreach (Views.ViewXY.PersistentSeriesRenderingLayerBase i in m_viewXY.m_listBasePersistentSeriesRenderingLayers)
                {
                    if (i.m_axisX == axisX)
                    {
                        DecodeSingleLayp(i, maxCustom1Count);
                    }
                }
            }
        }

        /// <summary>
        /// Calls Reset on every persistent layer; it does nothing when the view or its layer list
        /// is null.
        /// </summary>
        internal void ResetSeriesRenderingLayers()
        {
            if (m_viewXY != null && m_viewXY.m_listBasePersistentSeriesRenderingLayers != null)
            {
                foreach (Views.ViewXY.PersistentSeriesRenderingLayerBase layer in m_viewXY.m_listBasePersistentSeriesRenderingLayers)
                {
                    layer.Reset();
                }
            }
        }

        #endregion

        #region RENDER SERIES

        /// <summary>
        /// Rounds value plus the carried remainder half away from zero and stores the new remainder
        /// in m_fMovingOffY, so rounding error does not build up over successive calls. For
        /// example, 2.4 with remainder 0 gives 2 and leaves 0.4, and the next 2.4 becomes 2.8,
        /// gives 3 and leaves -0.2. A value of -2.6 gives -3 and leaves 0.4.
        /// </summary>
        private float RoundPointLineSeriesY(SeriesXY.PointLineSeriesBase series, float value)
        {
            float valuePlusModified = value + series.m_fMovingOffY;
            if (valuePlusModified >= 0)
                value = (int)(valuePlusModified + 0.5f);
            else
                value = (int)(valuePlusModified - 0.5f);

            series.m_fMovingOffY = valuePlusModified - (int)value;

            return value;
        }

        /// <summary>
        /// Same carry-and-round rule as RoundPointLineSeriesY, using the stock series' own
        /// m_fMovingOffY.
        /// </summary>
        private float RoundStockFastLineY(SeriesXY.StockSeries series, float value)
        {
            float valuePlusModified = value + series.m_fMovingOffY;
            if (valuePlusModified >= 0)
                value = (int)(valuePlusModified + 0.5f);
            else
                value = (int)(valuePlusModified - 0.5f);

            series.m_fMovingOffY = valuePlusModified - (int)value;
            return value;
        }

        /// <summary>
        /// For a PointLineSeries or FreeformPointLineSeries that has ErrorPoints and error bar
        /// settings, builds line draw data for X and/or Y bars from GetErrorPoints and appends it
        /// to the series lists. An axisParallelIndex of 0 selects the X and XY lists; any other
        /// value selects the Y and Z lists. Other series types are left untouched. RenderErrorBar
        /// later merges and draws these lists.
        /// </summary>
        private void CreateErrorBarDrawData(SeriesXY.PointLineSeriesBase series, double minimum, double maximum, int axisParallelIndex, double axisRenderStart, int directionY, int startIndex)
        {
            if (series is SeriesXY.PointLineSeries || series is SeriesXY.FreeformPointLineSeries)
            {
                SeriesXY.PointLineSeries pointLineSeries = series as SeriesXY.PointLineSeries;
                SeriesXY.FreeformPointLineSeries freeformSeries = series as SeriesXY.FreeformPointLineSeries;
                bool hasErrorPoints = false;
                Views.ViewXY.ErrorBarSettings errorBar = null;
                List<DrawData> xGraphData = null;
                List<DrawData> yGraphData = null;

                if (pointLineSeries != null)
                {
                    hasErrorPoints = pointLineSeries.m_pointsType == PointsType.ErrorPoints;
                    errorBar = pointLineSeries.m_errorBarSettings;
                    xGraphData = (axisParallelIndex == 0 ? pointLineSeries.m_listDrawXErrorGraphFrame : pointLineSeries.m_listDrawYErrorGraphFrame);
                    yGraphData = (axisParallelIndex == 0 ? pointLineSeries.m_listDrawXYErrorGraphFrame : pointLineSeries.m_listDrawZErrorGraphFrame);
                }
                else if (freeformSeries != null)
                {
                    hasErrorPoints = freeformSeries.m_pointsType == PointsType.ErrorPoints;
                    errorBar = freeformSeries.m_errorBarSettings;
                    xGraphData = (axisParallelIndex == 0 ? freeformSeries.m_listDrawXErrorGraphFrame : freeformSeries.m_listDrawYErrorGraphFrame);
                    yGraphData = (axisParallelIndex == 0 ? freeformSeries.m_listDrawXYErrorGraphFrame : freeformSeries.m_listDrawZErrorGraphFrame);
                }

                if (errorBar != null && hasErrorPoints)
                {
                    if (errorBar.m_bShowXError || errorBar.m_bShowYError)
                    {
                        int endLength = errorBar.m_iEndLength;
                        SeriesErrorPoint[] points = null;
                        if (pointLineSeries != null)
                        {
                            points = pointLineSeries.GetErrorPoints(minimum, maximum, wtefr, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, axisParallelIndex, axisRenderStart, startIndex);
                        }
                        else
                        {
                            points = freeformSeries.GetErrorPoints(minimum, maximum, wtefr, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, axisParallelIndex, axisRenderStart, startIndex);
                        }

                        int pointCount = 0;
                        if (points != null)
                        {
                            pointCount = points.Length;
                        }

                        if (errorBar.m_bShowXError && pointCount > 0)
                        {
                            // Six vertices per point form three segments in pairs: the horizontal
                            // bar, the left end tick and the right end tick.
                            Arction.RenderingDefinitions.PointFloat[] lines = new Arction.RenderingDefinitions.PointFloat[pointCount * 6];
                            // The bar ends are pulled in by half the X thickness; the ticks are
                            // not. For example, with thickness 4, x 100 and ErrorXMinus 10, the
                            // bar starts at 92 and the left tick sits at 90.
                            float halfThickness = errorBar.m_iXThickness / 2f;
                            ColorRD color;
                            for (int i = 0; i < pointCount; i++)
                            {
                                float x = (float)points[i].X;
                                float y = (float)points[i].Y;
                                lines[i * 6].X = (float)(x - points[i].ErrorXMinus + halfThickness);
                                lines[i * 6].Y = y;
                                lines[i * 6 + 1].X = (float)(x + points[i].ErrorXPlus - halfThickness);
                                lines[i * 6 + 1].Y = y;
                                lines[i * 6 + 2].X = (float)(x - points[i].ErrorXMinus);
                                // endLength / 2 is integer division, so endLength 5 gives ticks
                                // from y-2 to y+3.
                                lines[i * 6 + 2].Y = y - endLength / 2;
                                lines[i * 6 + 3].X = (float)(x - points[i].ErrorXMinus);
                                lines[i * 6 + 3].Y = lines[i * 6 + 2].Y + endLength;
                                lines[i * 6 + 4].X = (float)(x + points[i].ErrorXPlus);
                                lines[i * 6 + 4].Y = lines[i * 6 + 2].Y;
                                lines[i * 6 + 5].X = (float)(x + points[i].ErrorXPlus);
                                lines[i * 6 + 5].Y = lines[i * 6 + 3].Y;
                            }

                            color = errorBar.m_colorXRD;
                            // Blink highlighting increments wtefo and blends the colour halfway
                            // toward wteew; other modes blend toward the default highlight colour.
                            if (series.IsHighlighted())
                            {
                                if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    series.m_bHighlightDrawn = true;
                                    wtefo++;
                                    color = errorBar.m_colorXRD.CalculateGradient(wteew, 50d);
                                }
                                else
                                {
                                    series.m_bHighlightDrawn = true;
                                    color = errorBar.m_colorXRD.CalculateGradient(ExtensionsClass.ToColorRD(DefaultColors.Highlight), 50d);
                                }
                            }
                            xGraphData.Add(m_rd.MakeLineDrawData(lines, true, errorBar.m_iXThickness, LinePattern.Solid, 1, LineAntialias.None, color.ToArgb(), LineJointMitering.None, false, false));
                        }

                        if (errorBar.m_bShowYError && points != null && 0 < pointCount)
                        {
                            Arction.RenderingDefinitions.PointFloat[] lines = new Arction.RenderingDefinitions.PointFloat[pointCount * 6];
                            ColorRD color;
                            for (int i = 0; i < pointCount; i++)
                            {
                                float x = (float)points[i].X;
                                float y = (float)points[i].Y;
                                // Y pairs are the vertical bar from y - ErrorYPlus to y +
                                // ErrorYMinus, then the tick at each end, centred on x with the
                                // same integer half of endLength.
                                lines[i * 6].X = x;
                                lines[i * 6].Y = (float)(y - points[i].ErrorYPlus);
                                lines[i * 6 + 1].X = x;
                                lines[i * 6 + 1].Y = (float)(y + points[i].ErrorYMinus);
                                lines[i * 6 + 2].X = x - endLength / 2;
                                lines[i * 6 + 2].Y = (float)(y - points[i].ErrorYPlus);
                                lines[i * 6 + 3].X = lines[i * 6 + 2].X + endLength;
                                lines[i * 6 + 3].Y = (float)(y - points[i].ErrorYPlus);
                                lines[i * 6 + 4].X = lines[i * 6 + 2].X;
                                lines[i * 6 + 4].Y = (float)(y + points[i].ErrorYMinus);
                                lines[i * 6 + 5].X = lines[i * 6 + 3].X;
                                lines[i * 6 + 5].Y = (float)(y + points[i].ErrorYMinus);
                            }

                            color = errorBar.m_colorYRD;
                            if (series.IsHighlighted())
                            {
                                if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    series.m_bHighlightDrawn = true;
                                    wtefo++;
                                    color = color.CalculateGradient(wteew, 50d);
                                }
                                else
                                {
                                    series.m_bHighlightDrawn = true;
                                    color = color.CalculateGradient(ExtensionsClass.ToColorRD(DefaultColors.Highlight), 50d);
                                }
                            }
                            else
                            {
                                // When the series is not highlighted, this branch clears
                                // m_bHighlightDrawn.
                                series.m_bHighlightDrawn = false;
                            }
                            yGraphData.Add(m_rd.MakeLineDrawData(lines, true, errorBar.m_iYThickness, LinePattern.Solid, 1, LineAntialias.None, color.ToArgb(), LineJointMitering.None, false, false));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Merges the per-series error bar draw data into one item per direction, appends that
        /// merged item to its list, and draws it. Anti-aliasing is switched off for the duration
        /// and turned back on only if it was on before. On a scrolling X axis with shiftData and
        /// index 0, the data is shifted to axisRectLeft; other scrolling cases combine with that
        /// offset, and non-scrolling axes combine without it.
        /// </summary>
        private void RenderErrorBar(SeriesXY.PointLineSeriesBase seriesBase, int axisParallelIndex, float axisRectLeft, bool shiftData)
        {
            if (seriesBase != null)
            {
                seriesBase.OptimizeRendering(m_viewXY);
            }

            // A series lacking either axis returns here, before the anti-aliasing state is
            // changed.
            if (seriesBase.m_axisX == null || seriesBase.m_axisY == null)
                return;

            bool isAAOn = m_rd.AntiAliasActive();
            m_rd.EnableAntiAlias(false);

            // ERROR BAR
            DrawData tempDrawData = null;

            List<DrawData> xGraphData = null;
            List<DrawData> yGraphData = null;

            Views.ViewXY.ErrorBarSettings errorBar = null;
            if (seriesBase is SeriesXY.PointLineSeries)
            {
                SeriesXY.PointLineSeries tempSeries = (SeriesXY.PointLineSeries)seriesBase;
                xGraphData = (axisParallelIndex == 0 ? tempSeries.m_listDrawXErrorGraphFrame : tempSeries.m_listDrawYErrorGraphFrame);
                yGraphData = (axisParallelIndex == 0 ? tempSeries.m_listDrawXYErrorGraphFrame : tempSeries.m_listDrawZErrorGraphFrame);
                errorBar = tempSeries.m_errorBarSettings;
            }
            else if (seriesBase is SeriesXY.FreeformPointLineSeries)
            {
                SeriesXY.FreeformPointLineSeries tempSeries = (SeriesXY.FreeformPointLineSeries)seriesBase;
                xGraphData = (axisParallelIndex == 0 ? tempSeries.m_listDrawXErrorGraphFrame : tempSeries.m_listDrawYErrorGraphFrame);
                yGraphData = (axisParallelIndex == 0 ? tempSeries.m_listDrawXYErrorGraphFrame : tempSeries.m_listDrawZErrorGraphFrame);
                errorBar = tempSeries.m_errorBarSettings;
            }
            // Series of other types, or with no settings, only restore anti-aliasing and return.
            if (errorBar == null)
            {
                if (isAAOn)
                {
                    m_rd.EnableAntiAlias(true);
                }
                return;
            }

            // Empty lists are skipped, so CreateErrorBarDrawData must have filled them first.
            if (errorBar.m_bShowXError && xGraphData != null && 0 < xGraphData.Count)
            {
                if (seriesBase.m_axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    if (shiftData && (axisParallelIndex == 0))
                        tempDrawData = m_rd.ShiftDataX(xGraphData, axisRectLeft);
                    else
                        tempDrawData = m_rd.CombineDrawData(xGraphData, axisRectLeft, true);
                }
                else
                {
                    tempDrawData = m_rd.CombineDrawData(xGraphData, false, true);
                }

                if (tempDrawData != null)
                {
                    // The merged result joins the same list it was built from.
                    xGraphData.Add(tempDrawData);
                    m_rd.DrawWithDrawData(tempDrawData);
                }
            }

            // Y bars follow the same scroll-mode choice as X bars, using the list selected for
            // this axis index.
            if (errorBar.m_bShowYError && yGraphData != null && 0 < yGraphData.Count)
            {
                if (seriesBase.m_axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    if (shiftData && (axisParallelIndex == 0))
                        tempDrawData = m_rd.ShiftDataX(yGraphData, axisRectLeft);
                    else
                        tempDrawData = m_rd.CombineDrawData(yGraphData, axisRectLeft, true);
                }
                else
                {
                    tempDrawData = m_rd.CombineDrawData(yGraphData, false, true);
                }

                if (tempDrawData != null)
                {
                    yGraphData.Add(tempDrawData);
                    m_rd.DrawWithDrawData(tempDrawData);
                }
            }

            if (isAAOn)
            {
                m_rd.EnableAntiAlias(true);
            }
        }
        #endregion
    }
}
