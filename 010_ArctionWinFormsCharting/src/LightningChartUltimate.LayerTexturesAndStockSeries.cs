/*
 * Draws the persistent texture layers of the XY view and builds and draws the error bars and stock
 * (OHLC) series of that view, all through the shared renderer m_rd and the lists kept in m_viewXY.
 * Layer rendering runs per X axis: the largest palette step count over all intensity layers is
 * found once, then each layer bound to that axis has its texture drawn, with an optional palette
 * decode pass and an optional antialiasing pass. Error bars work in two phases:
 * SetPointerErrorBarDataStructures appends line draw data to a series' error-bar lists, and
 * DrawPointerErrorBarsManuallyFromArray later merges or shifts those lists and draws them. Stock
 * series follow the same order: their point coordinates and draw data are computed and stored on
 * each series, then DrawStockSeriesWithEnabledStencil draws them under clip rectangles and an
 * optional stencil. In scrolling mode a pixel shift is carried between frames, with sub-pixel
 * remainders kept on each series so that rounding does not pile up.
 */
namespace Arction.WinForms.Charting
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Drawing;
    using System.ComponentModel.Design;
    using System.Drawing.Design;
    using System.Drawing.Imaging;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Runtime.CompilerServices;
    using System.Diagnostics.CodeAnalysis;

    using Arction.RenderingEngine;
    using Arction.RenderingDefinitions;

    public sealed partial class LightningChartUltimate : UserControl, IChartNode
    {
        #region internal members

        /// <summary>
        /// Only intensity layers are counted, and the result is the largest palette step count
        /// among them, or 0 when there are none. For example, layers with 3, 7 and 5 steps give 7.
        /// The list is read without a null check; the only caller shown checks it first.
        /// </summary>
        private Int32 GetMaximumNumberOfPaletteColors()
        {
            Int32 iMaxColours = 0;
            foreach (Views.ViewXY.PersistentSeriesRenderingLayerBase plr in m_viewXY.m_listLayers)
            {
                if (plr is Views.ViewXY.PersistentSeriesRenderingIntensityLayer)
                {
                    Views.ViewXY.PersistentSeriesRenderingIntensityLayer r = (Views.ViewXY.PersistentSeriesRenderingIntensityLayer)plr;
                    Int32 iCurColours = 0;
                    // A missing palette or a missing step list counts as zero colours, so such a
                    // layer never raises the maximum.
                    if (r.m_palette != null && r.m_palette.m_listSteps != null)
                    {
                        iCurColours = r.m_palette.m_listSteps.Count;
                    }
                    if (iCurColours > iMaxColours)
                    {
                        iMaxColours = iCurColours;
                    }
                }
            }
            return iMaxColours;
        }

        /// <summary>
        /// Renders the textures of the persistent layers that are bound to the given X axis.
        /// </summary>
        /// <param name="axisX"></param>
        private void RenderTexturesFromLayersThatBelongOnAxis(Axes.AxisX axisX)
        {
            // GetMaximumNumberOfPaletteColors relies on this check, because it walks m_listLayers
            // without testing for null.
            if (m_viewXY.m_listLayers != null)
            {
                // Computed once per axis and passed to every layer drawn below, so each palette
                // decode effect is loaded with the same step count whatever the size of its own
                // palette.
                Int32 iMxPal = GetMaximumNumberOfPaletteColors();

                foreach (Views.ViewXY.PersistentSeriesRenderingLayerBase ls in m_viewXY.m_listLayers)
                {
                    // Matching is by reference. Layers bound to other X axes are skipped here and
                    // are drawn when this method is called for their own axis.
                    if (ls.m_AxisX == axisX)
                    {
                        RenderTexturesFromLayersThatBelongOnAxis(ls, iMxPal);
                    }
                }
            }
        }

        /// <summary>
        /// Renders persistent textures on back buffer.
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="paletteSteps"></param>
        private void RenderTexturesFromLayersThatBelongOnAxis(Views.ViewXY.PersistentSeriesRenderingLayerBase layer, Int32 paletteSteps)
        {
            // Draws one layer onto the current render target in up to three stages: refresh its
            // texture from a source image, decode intensities through the palette shader, and
            // antialias. Any exception is caught below, so a failing layer leaves
            // m_bTexturePresentedOnBackbufferAtLeastOnce unchanged and the caller's loop goes on
            // with the next layer.
            try
            {
                // delegate to rendering engine
                Boolean bAntiAliasing1 = layer.m_bAntiAliasing;
                // Palette decoding applies only to intensity layers that have the decode effect on
                // and a non-negative m_iLowColor; every other layer keeps this false.
                Boolean bUsePaletteToRenderIntensities = false; // do not use palette by default.
                // if we have palette rendering layer, get some settings
                if (layer is Views.ViewXY.PersistentSeriesRenderingIntensityLayer)
                {
                    Views.ViewXY.PersistentSeriesRenderingIntensityLayer prls = (Views.ViewXY.PersistentSeriesRenderingIntensityLayer)layer;
                    bUsePaletteToRenderIntensities = prls.m_bUseDecodeEffect && prls.m_iLowColor >= 0;
                }
                // using as source textures the layer's dimensions
                Int32 iActualW = layer.m_iWidth;
                // These layer sizes are overwritten from au and at before each draw below, so the
                // layer's own dimensions never reach DrawTexture.
                Int32 iActualH = layer.m_iHeight;

                // actual texture id is
                Int32 iTxId = layer.m_iRenderingTextureId;

                // if user has specified the source image, then update the ACTUAL texture from it...
                Boolean bUserHasSpecifiedTextureFromFile = false;
                // The texture is refreshed from m_imgSourceTexture only when TB is set and an
                // image is assigned.
                if (TB)
                {
                    if (layer.m_imgSourceTexture != null)
                    {
                        bUserHasSpecifiedTextureFromFile = true;
                        // The image is encoded as PNG into memory, and the stream is rewound to 0
                        // so the renderer reads it from the start. The stream is disposed once the
                        // texture has been updated.
                        using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                        {
                            layer.m_imgSourceTexture.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                            ms.Position = 0;
                            m_rd.UpdateTextureFromStream(iTxId, ms);
                        }
                    }
                }


                // True only when both palette decode and antialiasing are on. In that case the
                // decode pass renders into a separate gradient texture, and the antialiasing pass
                // then draws that texture to the original target. When only one of the two is on,
                // the layer is drawn straight to the current target.
                Boolean bDelegateToRenderOnSeparateTextureSizeWillBeCheckedAgain = bUsePaletteToRenderIntensities && bAntiAliasing1;
                // -1 marks that no render target has been saved yet.
                Int32 iOriginalRt = -1;

                // A negative texture id skips the decode pass entirely.
                if (bUsePaletteToRenderIntensities && iTxId >= 0)
                {
                    // only intensity layer may use palette
                    Views.ViewXY.PersistentSeriesRenderingIntensityLayer prls = (Views.ViewXY.PersistentSeriesRenderingIntensityLayer)layer;

                    if (bDelegateToRenderOnSeparateTextureSizeWillBeCheckedAgain)
                    {
                        // The current target is saved so it can be restored once rendering into
                        // the gradient texture is done.
                        iOriginalRt = m_rd.GetRenderTarget();

                        // texture needs to be re-created
                        if (!m_rd.TextureSizeMatch(prls.m_iGradientTextureId, au, at))
                        {
                            // A gradient texture whose size no longer matches au by at is
                            // released, and the check below then creates a new one of the right
                            // size.
                            ExtensionsClass.ReleaseBitmapTexture(this, ref prls.m_iGradientTextureId);
                        }
                        // Creates the gradient texture when it has never existed (id -1) or when
                        // the renderer has disposed it.
                        if (prls.m_iGradientTextureId == -1 || m_rd.IsTextureDisposed(prls.m_iGradientTextureId))
                        {
                            prls.m_iGradientTextureId = m_rd.CreateRenderTargetTexture(au, at);
                        }
                        m_rd.SetRenderTarget(0, ref prls.m_iGradientTextureId, false);
                        // Clearing with the layer's clear colour keeps the previous frame's
                        // content out of the decode result.
                        m_rd.Clear(prls.m_clearColor, 0, 0);
                    }


                    // in case background will be shown, just draw with color decode
                    m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.UseDecodeEffectWithinPaletteShader, new Int32[] { paletteSteps }));
                    // The step count from GetMaximumNumberOfPaletteColors is passed as the effect
                    // parameter, not the step count of this layer's own palette.
                    m_rd.CurrentEffectSetTechnique("RenderBackgroundWithDecodeEffect");

                    SetPaletteToShader9x(prls.m_palette, false);
                    // Gradient palettes send 0 for overridePixelAlign and every other palette type
                    // sends 1.
                    Int32 iApplyPixelAlign1 = (prls.m_palette.m_type == PaletteType.Gradient) ? 0 : 1;
                    m_rd.CurrentEffectSetValue("overridePixelAlign", iApplyPixelAlign1);
                    m_rd.CurrentEffectSetValue("maskMin", (float)prls.m_palette.m_dMinValue);
                    // The mask range runs from the palette minimum to the m_dMaxValue of the last
                    // NQ entry. An empty NQ makes the index -1, and the resulting exception goes
                    // to the catch below, so the layer is skipped.
                    m_rd.CurrentEffectSetValue("maskMax", (float)prls.m_palette.NQ[prls.m_palette.NQ.Count - 1].m_dMaxValue);

                    // Effect values are committed before Begin so that the pass uses them.
                    m_rd.CurrentEffectCommitChanges();

                    m_rd.CurrentEffectBegin();
                    m_rd.CurrentEffectBeginPass(0);

                    // with visual quality 9 the right-most column and the top-most row are left out
                    Int32 viewportOffset = (VF == 9) ? 1 : 0;
                    iActualW = au - viewportOffset;
                    iActualH = at - viewportOffset;
                    // draw

                    m_rd.DrawTexture(iTxId, 0, 0, iActualW, iActualH);

                    m_rd.CurrentEffectEndPass();
                    m_rd.CurrentEffectEnd();

                    if (bDelegateToRenderOnSeparateTextureSizeWillBeCheckedAgain)
                    {
                        // Switches back to the target saved before the decode pass, so the
                        // antialiasing pass below draws onto it.
                        m_rd.SetRenderTarget(0, ref iOriginalRt, true);
                    }
                    
                    // Reset after restoring so the saved id is not reused.
                    iOriginalRt = -1;
                }

                // Antialiasing samples neighbours one texel apart. For example, au 500 gives a
                // weightStepX of 0.002.
                if (bAntiAliasing1)
                {
                    m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.AntiAliasingWithTextureSizeWithoutOriginalAlphaEffect, null));
                    m_rd.CurrentEffectSetTechnique("AntiAliasingWithBlurWeight");
                    m_rd.CurrentEffectSetValue("weightStepX", 1f / au);
                    m_rd.CurrentEffectSetValue("weightStepY", 1f / at);
                    m_rd.CurrentEffectCommitChanges();


                    m_rd.CurrentEffectBegin();
                    m_rd.CurrentEffectBeginPass(0);
                }

                // determine if we can still render original texture?
                Int32 iFinalTextureToDraw = iTxId;
                // With both decode and antialiasing on, the antialiasing pass draws the gradient
                // texture produced above instead of the raw layer texture.
                if (bDelegateToRenderOnSeparateTextureSizeWillBeCheckedAgain)
                {
                    iFinalTextureToDraw = ((Views.ViewXY.PersistentSeriesRenderingIntensityLayer)layer).m_iGradientTextureId;
                }

                // draw texture with colors or just spawn for antialiasing -
                // can we use the texture that was applied
                if (bDelegateToRenderOnSeparateTextureSizeWillBeCheckedAgain || !bUsePaletteToRenderIntensities)
                {
                    // Reached when palette decode is off, so the raw texture is drawn once, or
                    // when decode rendered into the gradient texture, which is now drawn through
                    // the antialiasing effect. With decode on and antialiasing off, the decode
                    // pass has already drawn the layer.
                    Int32 viewportOffset = (VF == 9) ? 1 : 0;
                    iActualW = au - viewportOffset;
                    iActualH = at - viewportOffset;

                    m_rd.DrawTexture(iFinalTextureToDraw, 0, 0, iActualW, iActualH);
                }

                // Closes the pass and effect opened by the antialiasing branch above. Both use the
                // same flag, so Begin and End always come in pairs.
                if (bAntiAliasing1)
                {
                    m_rd.CurrentEffectEndPass();
                    m_rd.CurrentEffectEnd();
                }

                // release the texture that was updated from the user's source image
                if (bUserHasSpecifiedTextureFromFile)
                {
                    // After drawing, a texture refreshed from the source image is released through
                    // a copy of its id. The image is saved and uploaded again on every call, so
                    // each frame starts from a fresh texture.
                    Int32 iRelTid = iTxId;
                    ExtensionsClass.ReleaseBitmapTexture(this, ref iRelTid);
                }

                // flag that texture has been drawn onto backbuffer...
                layer.m_bTexturePresentedOnBackbufferAtLeastOnce = true;
            }
            catch
            {
                // nothing to do here...
            }
        }

        /// <summary>
        /// Loop through all persistent rendering layers and update their thread safe data
        /// </summary>
        internal void PrepareForRendering()
        {
            // process layers
            if (m_viewXY != null && m_viewXY.m_listLayers != null)
            {
                // A null view or a null layer list makes this a no-op. Otherwise every layer,
                // whatever its axis, updates its thread-safe data before rendering.
                foreach (Views.ViewXY.PersistentSeriesRenderingLayerBase oLayer in m_viewXY.m_listLayers)
                {
                    oLayer.UpdateThreadSafeDataObjectsOnEvaluationPhase();
                }
            }
        }

        /* Rounds the shift to whole pixels and keeps the remainder for the next round */
        private float CalculateAndSaveSeriesDrawPointsUnderOrOverXGrid(SeriesXY.PointLineSeriesBase pls, float fXSft)
        {
            // Adds the remainder carried from the previous frame, rounds half away from zero to
            // whole pixels, and stores the new remainder. For example, shift 2.3 with carry 0.4
            // gives x 2.7, which returns 3 and stores -0.3. The next shift of 2.3 then gives x
            // 2.0, which returns 2 and stores 0, so the total drawn shift follows the true one.
            float x = fXSft + pls.m_fShftLeft;

            // Negative shifts round away from zero as well. For example, x of -1.6 returns -2 and
            // stores 0.4.
            if (x >= 0)
                fXSft = (int)(x + 0.5);
            else
                fXSft = (int)(x - 0.5);
            pls.m_fShftLeft = x - fXSft;

            return fXSft;
        }
        /* Rounds the shift to whole pixels and keeps the remainder for the next round */
        private float CalculateAndSaveSeriesDrawPointsUnderOrOverXGrid(SeriesXY.StockSeries stSx, float fXSft)
        {
            // Same rounding and carry as the line-series overload, but the remainder is stored in
            // the stock series' own m_fShftLeft.
            float x = fXSft + stSx.m_fShftLeft;

            if (x >= 0)
                fXSft = (int)(x + 0.5);
            else
                fXSft = (int)(x - 0.5);
            stSx.m_fShftLeft = x - fXSft;

            return fXSft;
        }

        /// <summary>
        /// Only PointLineSeries and FreeformPointLineSeries get error bars. Line index 0 appends to
        /// the X and Y error lists, and any other index appends to the Y1 and Y2 lists.
        /// DrawPointerErrorBarsManuallyFromArray later reads the same lists using the same index
        /// rule, so the two methods must agree on it.
        /// </summary>
        private void SetPointerErrorBarDataStructures(SeriesXY.PointLineSeriesBase pls, double dMin, double dMax, int iLineIndex, double myZoom, int viewportMaximumIndex, int previousViewPortMaximumIndex)
        {
            if (pls as SeriesXY.PointLineSeries != null || pls as SeriesXY.FreeformPointLineSeries != null)
            {
                SeriesXY.PointLineSeries pl = pls as SeriesXY.PointLineSeries;
                SeriesXY.FreeformPointLineSeries fpl = pls as SeriesXY.FreeformPointLineSeries;
                bool bErrorPoints = false;
                Views.ViewXY.ErrorBarSettings ebs = null;
                List<object> listXError = null;
                List<object> listYError = null;
                if (pl != null)
                {
                    bErrorPoints = pl.m_pointsType == PointsType.ErrorPoints;
                    ebs = pl.m_errorBarSettings;
                    listXError = iLineIndex == 0 ? pl.m_listXErrorBars : pl.m_listY1ErrorBars;
                    listYError = iLineIndex == 0 ? pl.m_listYErrorBars : pl.m_listY2ErrorBars;
                }
                else if (fpl != null)
                {
                    bErrorPoints = fpl.m_pointsType == PointsType.ErrorPoints;
                    ebs = fpl.m_errorBarSettings;
                    listXError = iLineIndex == 0 ? fpl.m_listXErrorBars : fpl.m_listY1ErrorBars;
                    listYError = iLineIndex == 0 ? fpl.m_listYErrorBars : fpl.m_listY2ErrorBars;
                }
                // Nothing is built unless the series has error-bar settings and its points type is
                // ErrorPoints.
                if (ebs != null && bErrorPoints)
                {
                    if (ebs.m_bShowXError || ebs.m_bShowYError)
                    {
                        Int32 iEndLen = ebs.m_iEndLength;
                        SeriesErrorPoint[] erPoints = null;
                        if (pl != null)
                        {
                            erPoints = pl.GetErrorPointsInformation(dMin, dMax, au, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, iLineIndex, myZoom, previousViewPortMaximumIndex);
                        }
                        else
                        {
                            erPoints = fpl.GetErrorPointsInformation(dMin, dMax, au, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, iLineIndex, myZoom, previousViewPortMaximumIndex);
                        }
                        // A null result counts as zero points, so neither bar direction is built.
                        Int32 iLen = erPoints == null ? 0 : erPoints.Length;
                        if (ebs.m_bShowXError && iLen > 0)
                        {
                            // Each error point uses six points: the main horizontal line, then a
                            // vertical cap at the minus end, then a vertical cap at the plus end.
                            PointFloat[] pfArr = new PointFloat[iLen * 6];
                            Single fHalf = ebs.m_iXThickness / 2f;
                            Color crXerr;
                            for (Int32 i = 0; i < iLen; i++)
                            {
                                Int32 p1 = i * 6;
                                Single xs = (Single)erPoints[i].X;
                                Single ys = (Single)erPoints[i].Y;

                                // main line
                                pfArr[p1].X = xs - (Single)erPoints[i].ErrorXMinus + fHalf;
                                pfArr[p1].Y = ys;
                                pfArr[p1 + 1].X = xs + (Single)erPoints[i].ErrorXPlus - fHalf;
                                pfArr[p1 + 1].Y = ys;

                                // minus
                                pfArr[p1 + 2].X = xs - (Single)erPoints[i].ErrorXMinus;
                                // iEndLen / 2 is integer division. For example, an end length of 5
                                // gives an offset of 2, so the cap spans from ys-2 to ys+3.
                                pfArr[p1 + 2].Y = ys - iEndLen / 2;
                                pfArr[p1 + 3].X = xs - (Single)erPoints[i].ErrorXMinus;
                                pfArr[p1 + 3].Y = pfArr[p1 + 2].Y + iEndLen;
                                // plus
                                pfArr[p1 + 4].X = xs + (Single)erPoints[i].ErrorXPlus;
                                pfArr[p1 + 4].Y = pfArr[p1 + 2].Y;
                                pfArr[p1 + 5].X = xs + (Single)erPoints[i].ErrorXPlus;
                                pfArr[p1 + 5].Y = pfArr[p1 + 3].Y;
                            }
                            // draw terminals
                            crXerr = ebs.m_colorX;
                            // A highlighted series blends the bar colour 50% toward ad when its
                            // highlight mode is Blink, and toward SimpleHighlightGradient
                            // otherwise. Blink also increments ar.
                            if (pls.IsHighlighted())
                            {
                                // color blink is special case
                                if (pls.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    pls.AB = true;
                                    ar++;
                                    crXerr = ExtensionsClass.CalculateGradient(ebs.m_colorX, this.ad, 50);
                                }
                                else
                                {
                                    pls.AB = true;
                                    crXerr = ExtensionsClass.CalculateGradient(ebs.m_colorX, DefaultColors.SimpleHighlightGradient, 50);
                                }
                            }
                            listXError.Add(m_rd.MakeLineDrawData(pfArr, true, ebs.m_iXThickness, LinePattern.Solid, 1, LineAntialias.Disabled, crXerr.ToArgb(), LineJointMitering.Miter, false, false));
                        }
                        if (ebs.m_bShowYError && erPoints != null && 0 < iLen)
                        {
                            PointFloat[] pfArr = new PointFloat[iLen * 6];
                            Single fHalf = ebs.m_iYThickness / 2f;
                            // fHalf is negated for a reversed Y axis.
                            if (pls.DP_Y.m_bReversed)
                            {
                                fHalf = -fHalf;
                            }
                            Color crYerr;
                            for (Int32 i = 0; i < iLen; i++)
                            {
                                Int32 p1 = i * 6;
                                Single xs = (Single)erPoints[i].X;
                                Single ys = (Single)erPoints[i].Y;

                                // main line
                                pfArr[p1].X = xs;
                                // ErrorYPlus is subtracted from the point's Y and ErrorYMinus is
                                // added, so the line spans from ys-plus to ys+minus. The caps
                                // below reuse the same two Y values.
                                pfArr[p1].Y = ys - (Single)erPoints[i].ErrorYPlus;
                                pfArr[p1 + 1].X = xs;
                                pfArr[p1 + 1].Y = ys + (Single)erPoints[i].ErrorYMinus;

                                // minus
                                pfArr[p1 + 2].X = xs - iEndLen / 2;
                                pfArr[p1 + 2].Y = ys - (Single)erPoints[i].ErrorYPlus;
                                pfArr[p1 + 3].X = pfArr[p1 + 2].X + iEndLen;
                                pfArr[p1 + 3].Y = ys - (Single)erPoints[i].ErrorYPlus;
                                // plus
                                pfArr[p1 + 4].X = pfArr[p1 + 2].X;
                                pfArr[p1 + 4].Y = ys + (Single)erPoints[i].ErrorYMinus;
                                pfArr[p1 + 5].X = pfArr[p1 + 3].X;
                                pfArr[p1 + 5].Y = ys + (Single)erPoints[i].ErrorYMinus;
                            }
                            // draw errorBarY
                            crYerr = ebs.m_colorY;
                            // Same highlight blending as for the X bars. This branch also sets AB
                            // to false when the series is not highlighted.
                            if (pls.IsHighlighted())
                            {
                                // color blink is special case
                                if (pls.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    pls.AB = true;
                                    ar++;
                                    crYerr = ExtensionsClass.CalculateGradient(crYerr, this.ad, 50);
                                }
                                else
                                {
                                    pls.AB = true;
                                    crYerr = ExtensionsClass.CalculateGradient(crYerr, DefaultColors.SimpleHighlightGradient, 50);
                                }
                            }
                            else
                            {
                                pls.AB = false;
                            }
                            listYError.Add(m_rd.MakeLineDrawData(pfArr, true, ebs.m_iYThickness, LinePattern.Solid, 1, LineAntialias.Disabled, crYerr.ToArgb(), LineJointMitering.Miter, false, false));
                        }
                    }
                }
            }
        }

        // render already calculated bar data.
        // will be called during rendering, after evaluation.
        private void DrawPointerErrorBarsManuallyFromArray(SeriesXY.PointLineSeriesBase pls, Int32 iLineIndex, float fDelta, bool bShiftX)
        {
            // Axis information is refreshed first, and the method leaves at once when either axis
            // is still unresolved. That early return comes before antialiasing is disabled.
            if (pls != null)
            {
                pls.CalculateAxisInformation(m_viewXY);
            }

            if (pls.DP_X == null || pls.DP_Y == null)
            {
                return;
            }

            // The current antialias state is saved. Every return after antialiasing is turned off
            // restores it, including the one for missing error-bar settings.
            bool bAntiAliasing = m_rd.AntiAliasActive();
            // AntiAliasing has to be disabled during drawing data manually
            m_rd.EnableAntiAlias(false);

            // for faster lookup

            object dt = null;
            List<object> listErrorBars = null;
            List<object> listErrorBars1 = null;
            Views.ViewXY.ErrorBarSettings ebs = null;
            if (pls as SeriesXY.PointLineSeries != null)
            {
                SeriesXY.PointLineSeries pl = pls as SeriesXY.PointLineSeries;
                // Picks the lists with the same index rule that SetPointerErrorBarDataStructures
                // used to fill them.
                listErrorBars = iLineIndex == 0 ? pl.m_listXErrorBars : pl.m_listY1ErrorBars;
                listErrorBars1 = iLineIndex == 0 ? pl.m_listYErrorBars : pl.m_listY2ErrorBars;
                ebs = pl.m_errorBarSettings;
            }
            else if (pls as SeriesXY.FreeformPointLineSeries != null)
            {
                SeriesXY.FreeformPointLineSeries fpl = pls as SeriesXY.FreeformPointLineSeries;
                listErrorBars = iLineIndex == 0 ? fpl.m_listXErrorBars : fpl.m_listY1ErrorBars;
                listErrorBars1 = iLineIndex == 0 ? fpl.m_listYErrorBars : fpl.m_listY2ErrorBars;
                ebs = fpl.m_errorBarSettings;
            }
            if (ebs == null)
            {
                if (bAntiAliasing)
                {
                    m_rd.EnableAntiAlias(true);
                }
                return;
            }
            // first error bar for x
            if (ebs.m_bShowXError && listErrorBars != null && 0 < listErrorBars.Count)
            {

                if (pls.DP_X.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    if (bShiftX && iLineIndex == 0)
                    {
                        dt = m_rd.ShiftDataX(listErrorBars, fDelta);
                    }
                    else
                    {
                        dt = m_rd.CombineDrawData(listErrorBars, fDelta, true);
                    }
                }
                else
                {
                    dt = m_rd.CombineDrawData(listErrorBars, false, true);
                }

                if (dt != null)
                {
                    listErrorBars.Add(dt);
                    m_rd.DrawWithDrawData(dt);
                }
            }
            // then error bar for y
            if (ebs.m_bShowYError && listErrorBars1 != null && 0 < listErrorBars1.Count)
            {
                // Y bars follow the same shift or merge rule as the X bars above.
                if (pls.DP_X.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    if (bShiftX && iLineIndex == 0)
                    {
                        dt = m_rd.ShiftDataX(listErrorBars1, fDelta);
                    }
                    else
                    {
                        dt = m_rd.CombineDrawData(listErrorBars1, fDelta, true);
                    }
                }
                else
                {
                    dt = m_rd.CombineDrawData(listErrorBars1, false, true);
                }
                if (dt != null)
                {
                    listErrorBars1.Add(dt);
                    m_rd.DrawWithDrawData(dt);
                }
            }
            if (bAntiAliasing)
            {
                m_rd.EnableAntiAlias(true);
            }
        }

        /* Calculates stock series draw data and draws the series of the given X axis */
        private void CalculateAndSaveStockSeriesDrawData(Axes.AxisX x, double dMin, double dMax, int iLineIndex, double myZoom, int viewportMaximumIndex, bool bAllowWhenY2)
        {
            // Nothing is drawn when there is no renderer or no stock series, and the clip
            // rectangle is left untouched in both cases.
            if (m_rd == null)
            {
                return;
            }
            Int32 iCOLSER = m_viewXY.m_listStockStickSeries.Count;
            if (iCOLSER < 1)
            {
                return;
            }
            IList<SeriesXY.StockSeries> st = new List<SeriesXY.StockSeries>(iCOLSER);
            foreach (SeriesXY.StockSeries s in m_viewXY.m_listStockStickSeries)
            {
                // Only series whose m_bBehindLineSeries equals bAllowWhenY2 are handled, so a
                // single call draws one of the two groups.
                if (bAllowWhenY2 == s.m_bBehindLineSeries)
                {
                    st.Add(s);
                }
            }
            // this will calculate draw points and create draw data -
            // after this code, we will just be drawing the structures
            CalculateStockSeriesPoints(st, viewportMaximumIndex, myZoom, iLineIndex, x, dMin, dMax);

            // this is necessary to correctly clear data from the corresponding segments on draw
            RectangleF myBounds;
            // Line index 0 uses the X axis's MYB bounds and any other index uses NYB. The same
            // bounds are restored as the clip at the end.
            if (iLineIndex == 0)
            {
                myBounds = (RectangleF)x.MYB;
            }
            else
            {
                myBounds = (RectangleF)x.NYB;
            }

            // The result of JLE, combined with line index 0, decides whether the clip is narrowed
            // to the RYB entry chosen by OYB.
            Boolean bLayoutSegmentBehaviour = x.JLE(iLineIndex);

            YAxesLayout ayet = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
            {
                ayet = m_viewXY.m_axisLayout.m_YAxesLayout;
            }

            // lets draw the stock stick series
            foreach (SeriesXY.StockSeries stickSeriesItem in st)
            {
                // check if related to same X axis
                if (stickSeriesItem.DP_X != x)
                    continue;

                // check if attached to y axis
                if (stickSeriesItem.DP_Y == null)
                    continue;

                Single yGrphTop, yGrphHeight;
                stickSeriesItem.DP_Y.GetGraphSegmentTopAndHeight(out yGrphTop, out yGrphHeight);

                // check the clip-area of render
                RectangleF yClip = myBounds;
                RectangleF segmentClip = myBounds;

                if (iLineIndex == 0 && bLayoutSegmentBehaviour)
                {
                    // OYB is used only when it is a valid index into RYB.A. Otherwise the full
                    // bounds stay as the clip.
                    if (x.OYB >= 0 && x.OYB < x.RYB.A.Count)
                    {
                        RectangleF myBounds2 = x.RYB.A[x.OYB].J;
                        myBounds2.Intersect(segmentClip);
                        segmentClip = myBounds2;
                    }
                }
                // Limiting to the Y axis segment takes effect only in Stacked or Segmented
                // layouts, where the clip becomes the segment's band intersected with segmentClip.
                // yClip keeps the full bounds in every other case and is the clip restored after
                // drawing.
                if (stickSeriesItem.m_bLimitYToStackSegment)
                {
                    // limit y only when in stacked or segmented mode...
                    if (ayet == YAxesLayout.Stacked ||
                        ayet == YAxesLayout.Segmented)
                    {
                        yClip = new RectangleF(segmentClip.Left, yGrphTop, segmentClip.Width, yGrphHeight);
                        yClip.Intersect(segmentClip);
                        m_rd.SetClipRect(yClip);
                    }
                    else
                    {
                        m_rd.SetClipRect(segmentClip);
                    }
                }
                else
                {
                    m_rd.SetClipRect(segmentClip);
                }

                // apply decode shape into stencil
                // this prevents painting outside the area
                if (stickSeriesItem.m_applyOriginalShapeWithColorDecode != null)
                {
                    // before drawing clear the stencil
                    m_rd.ClearStencil(AF, 0);
                    m_rd.DrawDataAsStencil(VL);
                    object dta1 = CreateCircularSegmentOnlyPoints(stickSeriesItem, dMin, dMax, yGrphTop, yGrphHeight);
                    m_rd.ClearDataFromStencil(dta1);
                    RenderingEngine.DrawData.Dispose(dta1);
                }
                // Draw
                DrawStockSeriesWithEnabledStencil(iLineIndex, stickSeriesItem, segmentClip);
                // The stencil is disabled only when this series enabled it above.
                if (stickSeriesItem.m_applyOriginalShapeWithColorDecode != null)
                {
                    // turn stencil off...
                    m_rd.DisableStencil();
                }
                // restore cliprect
                m_rd.SetClipRect(yClip);
                // do axis-memorizing
                AddToYAxisStackedSegment(x.m_dMinimum, x.m_dMaximum, stickSeriesItem, iLineIndex, viewportMaximumIndex);
            }

            // restore original bounds for next time...
            m_rd.SetClipRect(myBounds);
        }

        /* Calculates stock series points and draw data, shifting them in scrolling mode */
        private void CalculateStockSeriesPoints(SeriesXY.StockSeries stickSeries, double dMin, double dMax, int iLineIndex, double dXFrom)
        {
            // this is line series only method...
            if (stickSeries.DP_X == null || stickSeries.DP_Y == null)
            {
                // Axis information is computed only when it is missing. If it is still missing
                // afterwards, the method returns without touching any draw data.
                stickSeries.CalculateAxisInformation(m_viewXY);
            }

            if (stickSeries.DP_X == null || stickSeries.DP_Y == null)
            {
                return;
            }

            Boolean bShiftX = false;

            // this flags dimension - 
            Boolean bRecalculateStockSeries = false;

            // this is shift within data, for scrolling mode
            Single fCoordDelt = 0;

            Axes.AxisX ax = stickSeries.DP_X;

            // now, non-scrolling mode dimension has to be evaluated...
            bool bSegmentLayout = ax.JLE(iLineIndex);

            // in segment layout, tell that we need to recalculate!
            if (bSegmentLayout && iLineIndex == 0)
            {
                if (!(ax.OYB < 0))
                {
                    stickSeries.RFB[iLineIndex] = true;
                }
            }

            // must recalculate?
            bRecalculateStockSeries = stickSeries.RFB[iLineIndex];

            // iOHLC selects which entry of GKB, HKB, IKB and MKB is used.
            // DrawStockSeriesWithEnabledStencil reads the same index from FZD.
            int iOHLC = stickSeries.FZD();


            // recalculate also after clearance
            if (iLineIndex == 0)
            {
                if (stickSeries.HKB[iOHLC].L.Count + stickSeries.GKB[iOHLC].L.Count < 1
                    || (stickSeries.HKB[iOHLC].L.Count > 0 && stickSeries.HKB[iOHLC].L[0] == null) ||
                    (stickSeries.GKB[iOHLC].L.Count > 0 && stickSeries.GKB[iOHLC].L[0] == null) ||
                    (stickSeries.m_bUseStockColors && stickSeries.m_style == StockStyle.OptimizedCandleStick &&
                    (stickSeries.IKB[iOHLC].L.Count < 1 || stickSeries.IKB[iOHLC].L[0] == null)) ||
                    (stickSeries.m_bUseStockColors && stickSeries.m_style != StockStyle.OptimizedCandleStick &&
                    (stickSeries.IKB[iOHLC].L.Count < 1 || stickSeries.IKB[iOHLC].L[0] == null)))
                {
                    bRecalculateStockSeries = true;
                }
            }
            else
            {
                if (stickSeries.KKB.Count + stickSeries.JKB.Count < 1 ||
                    (stickSeries.m_bUseStockColors && stickSeries.m_style == StockStyle.OptimizedCandleStick &&
                    stickSeries.LKB.Count < 1))
                {
                    bRecalculateStockSeries = true;
                }
            }

            // IS THERE NEW DATA AVAILABLE AFTER PREVIOUS EVALUATION PHASE
            double dLastEval = -1;
            bool bNewDataAvailable = false;
            // New data exists when the last point's date, converted to an axis value, lies beyond
            // SKB. For example, SKB 100 and a last point at 105 set the flag and restart the
            // calculation from 100.
            if (ax.QYB && stickSeries.ZJB > 0)
            {
                dLastEval = ax.DateTimeToAxisValue(stickSeries.m_aDataPoints[stickSeries.ZJB - 1].Date);
                if (stickSeries.SKB < dLastEval)
                {
                    bNewDataAvailable = true;
                    dXFrom = stickSeries.SKB;
                }
            }

            // AB follows the series' current highlight state before any draw data is built.
            stickSeries.AB = stickSeries.IsHighlighted();

            // IF NEED TO RECALCULATE
            if (bRecalculateStockSeries || bNewDataAvailable)
            {
                // Clearing RFB means the next call recalculates only when it is forced again or
                // new data arrives.
                stickSeries.XKB = dXFrom;

                stickSeries.RFB[iLineIndex] = false;
                // calculate the series drawdata
                Int32 iCurv = 0;
                double dFrom = 0;
                if (iLineIndex == 0)
                {
                    iCurv = 0;
                    dFrom = stickSeries.SKB;
                }
                else if (iLineIndex == 1)
                {
                    iCurv = 0;
                    dFrom = stickSeries.TKB;
                }
                Double myPreviousZoom = 0;

                RenderingDefinitions.StockSeriesPointCoordinates[] data = stickSeries.CalculateCircularStockSeriesPointCoordinates(dMin, dMax, au, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, iLineIndex, dXFrom, iCurv, myPreviousZoom);

                // shift...
                double dPrev = 0;
                if (iLineIndex == 0)
                {
                    dPrev = stickSeries.SKB;
                }
                else
                {
                    dPrev = stickSeries.TKB;
                }

                // In scrolling mode the shift is measured in pixels through XMD. With new data it
                // is the distance from the previous frame's maximum (ZHB, saved at the end of this
                // method) to dMax; otherwise it is the distance from dPrev to dFrom. For example,
                // XMD values of 700 and 710 give -10.
                if (ax.QYB && dFrom != double.MinValue && ax.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    if (bNewDataAvailable)
                    {
                        fCoordDelt = ax.XMD(stickSeries.ZHB, false) - ax.XMD(dMax, false);
                    }
                    else
                    {
                        fCoordDelt = ax.XMD(dFrom, false) - ax.XMD(dPrev, false);
                    }
                }

                if (data != null)
                {
                    // save result circular point collection...
                    stickSeries.DBE(iLineIndex, ref data);
                }
            }
            else if (ax.QYB)
            {
                // Without recalculation, a scrolling axis shifts by the pixel distance from the
                // last frame's maximum to dMax, rounded through the remainder carry. bShiftX is
                // set under QYB even when the axis is not scrolling.
                if (ax.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    fCoordDelt = ax.XMD(stickSeries.ZHB, false) - ax.XMD(dMax, false);
                    fCoordDelt = CalculateAndSaveSeriesDrawPointsUnderOrOverXGrid(stickSeries, fCoordDelt);
                }
                bShiftX = true;
            }

            // rendering point data for stock series
            object pointDrawData = null;
            object pointDrawData1 = null;
            object pointDrawData2 = null;
            RenderingDefinitions.StockSeriesPointCoordinates[] dataHere = null;


            if (iLineIndex == 0)
            {
                // previous point data to be shifted to the left
                if (ax.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    if (bShiftX)
                    {
                        // The stored draw data is shifted rather than rebuilt. The first MKB entry
                        // is taken out, the list is cleared, and JBE shifts that entry by
                        // fCoordDelt before it is added back below.
                        pointDrawData = m_rd.ShiftDataX(stickSeries.GKB[iOHLC].L, fCoordDelt);
                        pointDrawData1 = m_rd.ShiftDataX(stickSeries.HKB[iOHLC].L, fCoordDelt);
                        pointDrawData2 = m_rd.ShiftDataX(stickSeries.IKB[iOHLC].L, fCoordDelt);
                        dataHere = stickSeries.MKB[iOHLC].Count > 0 ? stickSeries.MKB[iOHLC][0] : null;
                        stickSeries.MKB[iOHLC].Clear();
                        stickSeries.JBE(ref dataHere, fCoordDelt);
                    }
                    else
                    {
                        // The shift is dropped when the previous maximum lies beyond the current
                        // dMax.
                        if (stickSeries.ZHB > dMax) fCoordDelt = 0;
                        pointDrawData = m_rd.CombineDrawData(stickSeries.GKB[iOHLC].L, fCoordDelt, true);
                        pointDrawData1 = m_rd.CombineDrawData(stickSeries.HKB[iOHLC].L, fCoordDelt, true);
                        pointDrawData2 = m_rd.CombineDrawData(stickSeries.IKB[iOHLC].L, fCoordDelt, true);

                        // shift optimized draw data as well
                        dataHere = stickSeries.KBE(stickSeries.MKB[iOHLC], fCoordDelt);

                    }
                    // IBE receives the same shift in both scrolling branches.
                    stickSeries.IBE(fCoordDelt);
                }
                else
                {
                    pointDrawData = m_rd.CombineDrawData(stickSeries.GKB[iOHLC].L, false, true);
                    pointDrawData1 = m_rd.CombineDrawData(stickSeries.HKB[iOHLC].L, false, true);
                    pointDrawData2 = m_rd.CombineDrawData(stickSeries.IKB[iOHLC].L, false, true);

                    // shift optimized draw data as well
                    dataHere = stickSeries.KBE(stickSeries.MKB[iOHLC], fCoordDelt);
                }

                // Each non-null result is stored back with H on the list it was built from; null
                // results leave those lists as they are.
                if (pointDrawData != null)
                {
                    stickSeries.GKB[iOHLC].H(pointDrawData);
                }
                if (pointDrawData1 != null)
                {
                    stickSeries.HKB[iOHLC].H(pointDrawData1);
                }
                if (pointDrawData2 != null)
                {
                    stickSeries.IKB[iOHLC].H(pointDrawData2);
                }

                if (dataHere != null)
                {
                    stickSeries.MKB[iOHLC].Add(dataHere);
                }
            }
            else
            {
                if (ax.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    pointDrawData = m_rd.CombineDrawData(stickSeries.JKB, fCoordDelt, true);
                    pointDrawData1 = m_rd.CombineDrawData(stickSeries.KKB, fCoordDelt, true);
                    pointDrawData2 = m_rd.CombineDrawData(stickSeries.LKB, fCoordDelt, true);
                    stickSeries.IBE(fCoordDelt);

                    // shift optimized draw data as well
                    dataHere = stickSeries.KBE(stickSeries.NKB, fCoordDelt);
                }
                else
                {
                    pointDrawData = m_rd.CombineDrawData(stickSeries.JKB, false, true);
                    pointDrawData1 = m_rd.CombineDrawData(stickSeries.KKB, false, true);
                    pointDrawData2 = m_rd.CombineDrawData(stickSeries.LKB, false, true);


                    // shift optimized draw data as well
                    dataHere = stickSeries.KBE(stickSeries.NKB, fCoordDelt);
                }

                // Results are appended to the line-1 lists, which the draw method reads from index
                // 0.
                if (pointDrawData != null)
                {
                    stickSeries.JKB.Add(pointDrawData);
                }
                if (pointDrawData1 != null)
                {
                    stickSeries.KKB.Add(pointDrawData1);
                }
                if (pointDrawData2 != null)
                {
                    stickSeries.LKB.Add(pointDrawData2);
                }
                if (dataHere != null)
                {
                    stickSeries.NKB.Add(dataHere);
                }
            }
            // we need to remember it
            // at next time (with scrolling mode)
            stickSeries.ZHB = dMax;
        }

        /* Draw series as stock sticks */
        private void DrawStockSeriesWithEnabledStencil(Int32 iLineIndex, SeriesXY.StockSeries stickSeries, RectangleF yGrphClip)
        {
            // limit the clip area to the stack segment of the Y axis
            if (stickSeries.m_bLimitYToStackSegment)
            {
                // The clip is narrowed to the Y axis segment band only in Stacked or Segmented
                // layouts; otherwise the clip passed in is used as it is.
                Single yGrphTop = 0;
                Single yGrphHeight = 0;
                stickSeries.DP_Y.GetGraphSegmentTopAndHeight(out yGrphTop, out yGrphHeight);
                YAxesLayout ayet = YAxesLayout.Layered;
                if (m_viewXY.m_axisLayout != null)
                {
                    ayet = m_viewXY.m_axisLayout.m_YAxesLayout;
                }
                if (ayet == YAxesLayout.Stacked ||
                    ayet == YAxesLayout.Segmented)
                {
                    RectangleF segmentClip = new RectangleF(yGrphClip.Left, yGrphTop, yGrphClip.Width, yGrphHeight);
                    yGrphClip.Intersect(segmentClip);
                    m_rd.SetClipRect(segmentClip);
                }
                else
                {
                    m_rd.SetClipRect(yGrphClip);
                }
            }
            else
            {
                m_rd.SetClipRect(yGrphClip);
            }

            // Must match the index used when the draw data was built, so the entries drawn are the
            // ones just updated.
            Int32 iOHLC = stickSeries.FZD();

            // draw the found data points
            if (iLineIndex == 0)
            {
                if (0 < stickSeries.GKB.Count && 0 < stickSeries.GKB[iOHLC].L.Count)
                {
                    m_rd.DrawWithDrawData(stickSeries.GKB[iOHLC].L[0]);
                }
                if (0 < stickSeries.HKB.Count  && 0 < stickSeries.HKB[iOHLC].L.Count)
                {
                    m_rd.DrawWithDrawData(stickSeries.HKB[iOHLC].L[0]);
                }
            }
            else
            {
                if (0 < stickSeries.JKB.Count)
                {
                    m_rd.DrawWithDrawData(stickSeries.JKB[0]);
                }
                if (0 < stickSeries.KKB.Count)
                {
                    m_rd.DrawWithDrawData(stickSeries.KKB[0]);
                }
            }

            // With stock colours on, Candlestick draws one rectangle per point in the series'
            // open-close colours and OptimizedCandleStick draws the prebuilt IKB or LKB data.
            // Other styles draw nothing more here.
            if (stickSeries.m_bUseStockColors)
            {
                switch (stickSeries.m_style)
                {
                    case StockStyle.Candlestick:
                        {
                            // candlestick bodies with open - close graphs
                            StockSeriesPointCoordinates[] data = null;
                            if (iLineIndex == 0 && 0 < stickSeries.MKB.Count  && 0 < stickSeries.MKB[iOHLC].Count)
                            {
                                data = stickSeries.MKB[iOHLC][0];
                            }
                            else if (iLineIndex == 1 && 0 < stickSeries.NKB.Count)
                            {
                                data = stickSeries.NKB[0];
                            }
                            // Returning here ends the method. The clip set above stays in place
                            // until the caller resets it.
                            if (data == null)
                                return;
                            Int32 loops = data.Length;
                            for (Int32 i = 0; i < loops; i++)
                            {
                                StockSeriesPointCoordinates point = data[i];
                                // The half-pixel offset is passed as the rasterize point to
                                // DrawFilledRectangleF.
                                PointFloat fpRasterize = new PointFloat(0.5f, 0.5f);
                                Fill f = point.CloseAboveOpen ? stickSeries.m_fillUp : stickSeries.m_fillDown;

                                // The Fill object belongs to the series, so its colours are
                                // changed only for this draw and restored right after it. The
                                // series' configured fill therefore stays the same from point to
                                // point.
                                Color initColor = f.m_color;
                                Color initColorG = f.m_colorGradient;
                                // uses open>close y values to determine if up or down colors are used
                                f.m_color = point.CloseAboveOpen ? stickSeries.m_crOCUp : stickSeries.m_crOCDown;
                                f.m_colorGradient = point.CloseAboveOpen ? stickSeries.m_crOCGUp : stickSeries.m_crOCGDown;

                                DrawFilledRectangleF(point.Range, fpRasterize, f, true, yGrphClip,
                                   0, stickSeries.m_border.Style, stickSeries.m_border.m_fWidth, stickSeries.m_border.m_color1,
                                   stickSeries.m_border.m_color2, stickSeries.m_applyOriginalShapeWithColorDecode != null);

                                // restore initial colors !
                                f.m_color = initColor;
                                f.m_colorGradient = initColorG;
                            }
                        }
                        break;
                    case StockStyle.OptimizedCandleStick:
                        {
                            if (iLineIndex == 0)
                            {
                                if (0 < stickSeries.IKB.Count  && 0 < stickSeries.IKB[iOHLC].L.Count)
                                {
                                    m_rd.DrawWithDrawData(stickSeries.IKB[iOHLC].L[0]);
                                }
                            }
                            else
                            {
                                if (0 < stickSeries.LKB.Count)
                                {
                                    m_rd.DrawWithDrawData(stickSeries.LKB[0]);
                                }
                            }
                        }
                        break;
                }
            }
            else
            {
                // candlestick bodies with open - close graphs
                StockSeriesPointCoordinates[] data = null;
                if (iLineIndex == 0 && 0 < stickSeries.MKB.Count && 0 < stickSeries.MKB[iOHLC].Count)
                {
                    data = stickSeries.MKB[iOHLC][0];
                }
                else if (iLineIndex == 1 && 0 < stickSeries.NKB.Count)
                {
                    data = stickSeries.NKB[0];
                }
                if (data == null)
                    return;
                // Without stock colours, the colours and body widths come from per-point arrays
                // indexed by the point's position in data.
                Int32 loops = data.Length;
                for (Int32 i = 0; i < loops; i++)
                {
                    StockSeriesPointCoordinates point = data[i];
                    PointFloat fpRasterize = new PointFloat(0.5f, 0.5f);
                    Fill f = point.CloseAboveOpen ? stickSeries.m_fillUp : stickSeries.m_fillDown;

                    // colors are picked from the corresponding list

                    Color initColor = f.m_color;
                    Color initColorG = f.m_colorGradient;

                    RectangleF rGd = data[i].Range;
                    // The body is narrowed to YKB[i] and stays centred. For example, X 10, width 8
                    // and YKB 4 give X 12 and width 4, still centred on 14.
                    rGd.X = rGd.X + rGd.Width / 2f - stickSeries.YKB[i] / 2f;
                    rGd.Width = stickSeries.YKB[i];

                    // uses open>close y values to determine if up or down colors are used
                    if (point.CloseAboveOpen)
                    {
                        // The stored colours are ARGB integers and are converted back to Color
                        // here.
                        f.m_color = Color.FromArgb(stickSeries.BLB[i]);
                        f.m_colorGradient = Color.FromArgb(stickSeries.CLB[i]);
                    }
                    else
                    {
                        f.m_color = Color.FromArgb(stickSeries.DLB[i]);
                        f.m_colorGradient = Color.FromArgb(stickSeries.ELB[i]);
                    }
                    // Highlighting blends both fill colours 50%, toward ad for Blink and toward
                    // SimpleHighlightGradient otherwise. AB is set for each point, so the last
                    // point's state is what remains.
                    if (stickSeries.IsHighlighted())
                    {
                        if (stickSeries.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                            stickSeries.AB = true;
                            ar++;
                            f.m_color = ExtensionsClass.CalculateGradient(f.m_color, ad, 50);
                            f.m_colorGradient = ExtensionsClass.CalculateGradient(f.m_colorGradient, ad, 50);
                        }
                        else
                        {
                            stickSeries.AB = true;
                            f.m_color = ExtensionsClass.CalculateGradient(f.m_color, DefaultColors.SimpleHighlightGradient, 50);
                            f.m_colorGradient = ExtensionsClass.CalculateGradient(f.m_colorGradient, DefaultColors.SimpleHighlightGradient, 50);
                        }
                    }
                    else
                    {
                        stickSeries.AB = false;
                    }

                    // The final argument tells DrawFilledRectangleF whether a decode shape is
                    // applied, matching the stencil set up by the caller.
                    DrawFilledRectangleF(rGd, fpRasterize, f, true, yGrphClip,
                       0, stickSeries.m_border.Style, stickSeries.m_border.m_fWidth, stickSeries.m_border.m_color1,
                       stickSeries.m_border.m_color2, stickSeries.m_applyOriginalShapeWithColorDecode != null);

                    // restore initial colors for next point!
                    f.m_color = initColor;
                    f.m_colorGradient = initColorG;
                }
            }
        }

        #endregion
    }
}
