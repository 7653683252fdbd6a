/*
 * Runs the DirectX 9 render-to-texture cycle for the view's persistent series layers and builds
 * the error-bar and stock-series primitives drawn with them. A layer is prepared by
 * BeginLayerRendering or BeginIntensityLayerRendering, which keep the previous render target in
 * BHB and bind the layer texture. The series are then drawn into it. EndLayerRendering composites
 * intensity history and rebinds BHB. Later, RenderLayersOfAxis passes each finished layer texture
 * of an axis to RenderLayerToBackBuffer, which applies palette decoding and antialiasing. Shared
 * state is the m_rd object, the layer list m_viewXY.AFB and the per-series primitive lists that
 * CreateErrorBars fills and MergeErrorBarPrimitives collapses.
 */
namespace Arction.WPF.LightningChartUltimate
{
    #region  Using Directives
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.Drawing.Imaging;
    
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    
    using D = System.Drawing;
    using DX9 = SharpDX.Direct3D9;
    using Arction.WPF.LightningChartUltimate;
    using Arction.WPF.LightningChartUltimate.Axes;
    using Arction.WPF.LightningChartUltimate.SeriesXY;
    using Arction.WPF.LightningChartUltimate.Views;
    using Arction.WPF.LightningChartUltimate.Views.ViewXY;
    using System.Collections;
    
    #endregion

    #region  Declarations
    
    /// <summary>
    /// <para>LightningChart® Ultimate is user control for displaying special graph plot types in WPF.</para>
    /// </summary>
    public sealed partial class LightningChartUltimate: ContentControl, IChartNode
    {

        #region  Declarations

        #region  Methods
        #region  BeginLayerRendering
        /// <summary>
        /// Sets the texture of a persistent series rendering layer as render target and prepares its content.
        /// </summary>
        /// <param name="l">Layer to render to.</param>
        internal void BeginLayerRendering (PersistentSeriesRenderingLayer l)
        {
            if (l.TT == null || l.TT.I)
            {
                l.WFD();
            }
            // Level 0 of the layer texture becomes the render target. This Surface wrapper is
            // disposed at the end of the method, after the binding has been made.
            DX9.Surface up = l.TT.G.GetSurfaceLevel(0);

            // The value returned by EL is kept in the layer's BHB, so that EndLayerRendering can
            // pass it back to SetRenderTarget and then dispose it.
            l.BHB = m_rd.EL ();
            m_rd.TD.SetRenderTarget(0, up);

            if (!(m_rd.TD == null))
            {
                m_rd.AJ( false );

                // Records whether a full clear has already been done in this call, so the copy
                // branches below do not clear the target a second time.
                bool m_bCompletelyFilledWithBackgroundColor = false;

                // The pending flags are one-shot requests: each is reset once it has been handled,
                // so the clear or copy happens only on the next begin after the request.
                if (l.m_bClearPending)
                {
                    m_rd.TD.Clear(DX9.ClearFlags.Target | DX9.ClearFlags.ZBuffer | DX9.ClearFlags.Stencil, new SharpDX.ColorBGRA(l.m_clearColor), 0f, 0);

                    l.m_bClearPending = false;
                    m_bCompletelyFilledWithBackgroundColor = true;
                }

                // Alpha multiply takes precedence over the clone request; when both are set, only
                // this branch runs and the clone flag stays set for a later call.
                if (l.m_bAlphaMultiplyPending)
                {
                    if (!m_bCompletelyFilledWithBackgroundColor)            //But we need to clear new texture always.
                    {
                        m_rd.TD.Clear(DX9.ClearFlags.Target | DX9.ClearFlags.ZBuffer | DX9.ClearFlags.Stencil, new SharpDX.ColorBGRA(l.m_clearColor), 0f, 0);
                    }

                    int iWidth = l.m_iWidth;
                    int iHeight = l.m_iHeight;

                    bool bNormalRect = l.m_bAlphaMultiplyPending;
                    if (bNormalRect)
                    {
                        // If CG yields no effect, the method returns here before
                        // m_bAlphaMultiplyPending is reset, so the next BeginLayerRendering
                        // attempts the copy again.
                        m_rd.HC = m_rd.CG(A.JJ.h.F, null);
                        if (m_rd.HC == null)
                            return;
                        m_rd.HC.Technique = A.DK.B (19588);
                        m_rd.HC.Begin();
                        // The alpha factor is set and committed before BeginPass so that the pass
                        // uses it when m_oldTexture is passed to UH below.
                        m_rd.HC.SetValue(A.DK.B (19615), l.m_fAlphaFactor);
                        m_rd.HC.CommitChanges();
                        m_rd.HC.BeginPass(0);
                    }
                    // With blending off, the written texels replace the just-cleared contents
                    // instead of being mixed with the clear color. Blending is switched back on
                    // right after, for the series drawn next.
                    m_rd.TD.SetRenderState(DX9.RenderState.AlphaBlendEnable, false);
                    // The corners are inclusive: a 640 by 480 layer passes 0,0 and 639,479.
                    m_rd.UH(l.m_oldTexture, 0, 0, iWidth - 1, iHeight - 1);
                    m_rd.TD.SetRenderState(DX9.RenderState.AlphaBlendEnable, true);
                    if (bNormalRect)
                    {
                        m_rd.HC.EndPass();
                        m_rd.HC.End();
                    }
                    // Cleared only after the copy, so a failed effect lookup above leaves the
                    // request pending.
                    l.m_bAlphaMultiplyPending = false;
                }
                else if (l.m_bTextureRecreatingCloneFromOldTexture)
                {
                    if (!m_bCompletelyFilledWithBackgroundColor)            //But we need to clear new texture always.
                    {
                        m_rd.TD.Clear(DX9.ClearFlags.Target | DX9.ClearFlags.ZBuffer | DX9.ClearFlags.Stencil, new SharpDX.ColorBGRA(l.m_clearColor), 0f, 0);
                    }

                    m_rd.TD.SetRenderState(DX9.RenderState.AlphaBlendEnable, false);

                    int iWidth = l.m_iWidth;
                    int iHeight = l.m_iHeight;

                    m_rd.UH(l.m_oldTexture, 0, 0, iWidth - 1, iHeight - 1);
                    m_rd.TD.SetRenderState(DX9.RenderState.AlphaBlendEnable, true);

                    l.m_bTextureRecreatingCloneFromOldTexture = false;
                }
                else if (!m_bCompletelyFilledWithBackgroundColor)           //Only clear new texture if no other clear was needed by flags above.
                {
                    // With no pending request, only the stencil is cleared, so the colour contents
                    // from earlier frames stay in the texture and new series drawing accumulates
                    // on top of them.
                    m_rd.TD.Clear(DX9.ClearFlags.Stencil, (SharpDX.ColorBGRA)SharpDX.Color.Transparent, 0f, 0);
                }
            }

            up.Dispose();

        }
        #endregion

        #region  BeginIntensityLayerRendering
        /// <summary>
        /// Sets the render target texture of an intensity layer. RenderTarget usage is handled here.
        /// </summary>
        /// <param name="l">Intensity layer to render to.</param>
        internal void BeginIntensityLayerRendering (PersistentSeriesRenderingIntensityLayer l)
        {
            // TT is created at SZ by RZ when it is missing or flagged I, so EndLayerRendering has
            // a texture to pass to UH.
            if (l.TT == null || l.TT.I)
            {
                l.TT = m_rd.PJ(SZ, RZ);
            }

            if (l.PKB != null)
            {
                // PKB is discarded whenever its C or F no longer equals SZ or RZ, and it is then
                // recreated below at the current size.
                if (l.PKB.C != SZ || l.PKB.F != RZ)
                {
                    l.PKB.Dispose();
                    l.PKB = null;
                }
            }

            if (l.PKB == null || l.PKB.I)
            {
                l.PKB = m_rd.PJ(SZ, RZ);
            }

            // The series are drawn into PKB, not TT, between this call and EndLayerRendering.
            DX9.Surface up = l.PKB.G.GetSurfaceLevel(0);

            l.BHB = m_rd.EL ();
            m_rd.TD.SetRenderTarget(0, up);


            // The matching CJ is the first call in EndLayerRendering's intensity branch, so both
            // methods must use the same m_bUseBeginSceneEndScene value.
            if (l.m_bUseBeginSceneEndScene == true)
                m_rd.AJ(false);            // BeginScene needed. Background is initialized below always, so clear is not needed.

            // Unlike BeginLayerRendering, the target is fully cleared on every call, so nothing
            // drawn into PKB in an earlier frame survives.
            m_rd.TD.Clear(DX9.ClearFlags.Target | DX9.ClearFlags.ZBuffer | DX9.ClearFlags.Stencil, new SharpDX.ColorBGRA(l.m_clearColor), 0f, 0);

            up.Dispose();

        }
        #endregion
    
        #region  EndLayerRendering
        /// <summary>
        /// Ends rendering to the layer texture, composites the history for intensity layers and restores the original render target.
        /// </summary>
        /// <param name="l">Layer that was rendered.</param>
        internal void EndLayerRendering (PersistentSeriesRenderingLayerBase l)
        {

            // Compositing and target restore run only with a device and when BBB equals WC.B; the
            // BHB disposal at the end runs in either case.
            if (!(null == m_rd || null == m_rd.TD) && BBB == WC.B)
            {
                // ++ Intensity map.

                if (l is PersistentSeriesRenderingIntensityLayer)
                {
                    PersistentSeriesRenderingIntensityLayer lIntens = (PersistentSeriesRenderingIntensityLayer)l;

                    // Setup for intensity map.
                    int iWidth = SZ;
                    int iHeight = RZ;

                    // Closes the scene opened in BeginIntensityLayerRendering before the render
                    // target is switched to QKB.
                    if (lIntens.m_bUseBeginSceneEndScene == true)
                        m_rd.CJ();

                    if (lIntens.QKB != null)
                    {
                        // QKB follows the same size rule as PKB: it is discarded when its C or F
                        // differs from SZ or RZ, and recreated when missing or flagged I.
                        if (lIntens.QKB.C != SZ || lIntens.QKB.F != RZ)
                        {
                            lIntens.QKB.Dispose();
                            lIntens.QKB = null;
                        }
                    }

                    if (lIntens.QKB == null || lIntens.QKB.I)
                    {
                        lIntens.QKB = m_rd.PJ(SZ, RZ);
                    }

                    DX9.Surface surface = null;

                    if (lIntens.m_bUseEncodeEffect)
                    {
                        // The step count is the largest over all intensity layers, and it is
                        // passed to CG as the only array element when the effect is requested.
                        int iColorStepCount = GetMaxPaletteStepCount();

                        m_rd.HC = m_rd.CG(A.JJ.h.PaletteHistory, new int[] { iColorStepCount });
                        if (m_rd.HC == null)
                            return;

                        surface = lIntens.QKB.G.GetSurfaceLevel(0);

                        m_rd.TD.SetRenderTarget(0, surface);

                        if (lIntens.m_bUseBeginSceneEndScene == true)
                            m_rd.AJ(false);

                        m_rd.TD.Clear(DX9.ClearFlags.Target | DX9.ClearFlags.ZBuffer | DX9.ClearFlags.Stencil, new SharpDX.ColorBGRA(l.m_clearColor), 0f, 0);

                        // Setup for effect.
                        m_rd.HC.SetTexture(A.DK.B (22494), lIntens.TT.G);           // Texture 1 (texture having actual data)
                        m_rd.HC.SetTexture(A.DK.B (22519), lIntens.PKB.G);          // Texture 2 (texture having history data)
                    
                        m_rd.HC.Technique = A.DK.B (22546);
                        m_rd.HC.SetValue(A.DK.B (22597), (float)lIntens.m_dHistoryIntensityFactor);

                        // The palette's top is the m_dMaxValue of its last BJB entry. Example:
                        // with a top of 100, m_dNewTraceIntensity 50 gives 0.5 and 250 gives 2.5,
                        // clamped to 1.0. When the max and min are equal, the raw intensity is
                        // only clamped.
                        double dMaxColor = lIntens.m_palette.BJB[lIntens.m_palette.BJB.Count - 1].m_dMaxValue;
                        double dMinColor = lIntens.m_palette.m_dMinValue;
                        double dIterMul = lIntens.m_dNewTraceIntensity;

                        if ((dMaxColor - dMinColor) != 0)
                            dIterMul = lIntens.m_dNewTraceIntensity / dMaxColor;

                        //+ Bound -> [0,1]
                        if (dIterMul > 1.0)
                            dIterMul = 1.0;

                        if (dIterMul < 0.0)
                            dIterMul = 0.0;

                        m_rd.HC.SetValue(A.DK.B (22662), (float)dIterMul);

                        m_rd.HC.CommitChanges();

                        // Begin and BeginPass must stay paired with the EndPass and End after the
                        // draw; the same m_bUseEncodeEffect test guards both.
                        m_rd.HC.Begin();
                        m_rd.HC.BeginPass(0);
                    }
                    else
                    {
                        // Without the encode effect, QKB is still cleared and TT is passed to UH,
                        // but no effect pass wraps it.
                        surface = lIntens.QKB.G.GetSurfaceLevel(0);

                        m_rd.TD.SetRenderTarget(0, surface);

                        if (lIntens.m_bUseBeginSceneEndScene == true)
                            m_rd.AJ(false);

                        m_rd.TD.Clear(DX9.ClearFlags.Target | DX9.ClearFlags.ZBuffer | DX9.ClearFlags.Stencil, new SharpDX.ColorBGRA(l.m_clearColor), 0f, 0);
                    }


                    // The corners come from SZ and RZ, not from the layer's m_iWidth and
                    // m_iHeight; with SZ 800 and RZ 600 they are 0,0 and 799,599.
                    m_rd.UH(l.TT, 0, 0, iWidth - 1, iHeight - 1);         // Encode effect applied here.


                    if (lIntens.m_bUseEncodeEffect)
                    {
                        m_rd.HC.EndPass();
                        m_rd.HC.End();
                    }

                    if (lIntens.m_bUseBeginSceneEndScene == true)
                        m_rd.CJ();

                    // Rebinds the target saved in BHB by BeginIntensityLayerRendering, before the
                    // QKB surface wrapper is released.
                    m_rd.TD.SetRenderTarget(0, l.BHB);

                    if ((object)surface != null)
                    {
                        if (!surface.IsDisposed)
                        {
                            surface.Dispose();
                            surface = null;
                        }
                    }

                    // Switch! -> To back to original setup for next series use.
                    A.BB iHelp = lIntens.TT;
                    lIntens.TT = lIntens.QKB;
                    lIntens.QKB = iHelp;
                    // -- Intensity map.
                } // End of if.
                else
                {
                    // For plain layers, CJ pairs with the AJ made in BeginLayerRendering, and then
                    // the saved target is rebound.
                    m_rd.CJ();
                    m_rd.TD.SetRenderTarget(0, l.BHB);
                }
            }

            if (!(m_rd == null))
            {
                // BHB is disposed only when neither LD nor MD is set. Disposal happens even if the
                // restore branch above was skipped.
                if ((!m_rd.LD) && (!m_rd.MD) && (l.BHB != null))
                {
                    // We need to dispose the previous Surface object explicitly to release the corresponding DirectX 9
                    // surface handle.
                    l.BHB.Dispose();
                }
            }
        }
        #endregion

        #region  PrepareSeriesForRendering
        /// <summary>
        /// Prepares the high-low and point-line series of the given x-axis for rendering.
        /// </summary>
        /// <param name="seriesList">Series to prepare.</param>
        /// <param name="axis">X-axis of the series.</param>
        internal void PrepareSeriesForRendering (List<PointLineSeriesBase> seriesList, Axes.AxisX axis)
        {
            // Nothing is prepared without m_rd, when BBB differs from WC.B, or when the axis is
            // null.
            if (!(null == m_rd) && BBB == WC.B)
            {
                // Prepare rendering.
                if (null != axis)
                {
                    List<HighLowSeriesBase> listHighLow = new List<HighLowSeriesBase>();
                    List<PointLineSeriesBase> listPointLine = new List<PointLineSeriesBase>();

                    foreach (PointLineSeriesBase p in seriesList)
                    {
                        // HighLowSeriesBase is tested first; each series lands in exactly one of
                        // the two groups, and an empty group skips its calls.
                        if (p is HighLowSeriesBase)
                        {
                            listHighLow.Add((HighLowSeriesBase)(p));
                        }
                        else
                        {
                            listPointLine.Add(p);
                        }
                    }

                    if (listHighLow.Count > 0)
                    {
                        // Both groups are prepared with the axis's current m_dMinimum to
                        // m_dMaximum range, and each group's two calls run in this order.
                        UNC(listHighLow, 1, axis.m_dMinimum, 0, axis.m_dMinimum, axis.m_dMaximum);
                        DOC(listHighLow, 0, axis, axis.m_dMinimum, axis.m_dMaximum, true, 1);
                    }

                    if (listPointLine.Count > 0)
                    {
                        TNC(listPointLine, 1, axis.m_dMinimum, 0, axis.m_dMinimum, axis.m_dMaximum);
                        WNC(listPointLine, 0, axis, axis.m_dMinimum, axis.m_dMaximum, true, 1);
                    }
                }
            } // End of if.
        }
        #endregion

        #region  GetMaxPaletteStepCount
        /// <summary>
        /// Returns the largest m_listSteps count among the intensity layers in AFB, skipping null
        /// palettes or step lists. For example, palettes of 3, 7 and 5 steps give 7, and no
        /// intensity layers give 0.
        /// </summary>
        private int GetMaxPaletteStepCount ()
        {
            int iColorStepCount = 0;

            // Counting max.
            foreach (PersistentSeriesRenderingLayerBase l in this.m_viewXY.AFB)
            {
                if (l is PersistentSeriesRenderingIntensityLayer)
                {
                    PersistentSeriesRenderingIntensityLayer lIntens = (PersistentSeriesRenderingIntensityLayer)l;

                    int iPaletteSteps = 0;
                    if ((object)lIntens.m_palette != null)
                    {
                        if (lIntens.m_palette.m_listSteps != null)
                            iPaletteSteps = lIntens.m_palette.m_listSteps.Count;
                    }

                    if (iPaletteSteps > iColorStepCount)
                        iColorStepCount = iPaletteSteps;
                } // End of if.
            } // End of for.

            return iColorStepCount;
        }
        #endregion

        #region  RenderLayersOfAxis
        /// <summary>
        /// Renders the persistent layers of the given x-axis to the backbuffer.
        /// </summary>
        /// <param name="axis">X-axis whose layers are rendered.</param>
        private void RenderLayersOfAxis (AxisX axis)
        {
            // The step count is computed once per call and shared by every matching layer; layers
            // are matched by reference equality of IB with the axis.
            if (null != m_viewXY.AFB)
            {
                int iColorStepCount = GetMaxPaletteStepCount();

                foreach (PersistentSeriesRenderingLayerBase l in m_viewXY.AFB)
                {
                    if (l.IB == axis)
                    {
                        RenderLayerToBackBuffer(l, iColorStepCount);
                    }
                }
            }
        }
        #endregion

        #region  RenderLayerToBackBuffer
        /// <summary>
        /// Renders layer texture to backbuffer. Handles decoding of intensity layers and antialiasing.
        /// </summary>
        /// <param name="l">Layer to render.</param>
        /// <param name="iColorStepCount">Maximum palette step count.</param>
        private void RenderLayerToBackBuffer (PersistentSeriesRenderingLayerBase l, int iColorStepCount)
        {
            // An exception at any step ends the method through the empty catch, and
            // m_bTexturePresentedOnBackbufferAtLeastOnce is then left unchanged for this layer.
            try
            {
                bool bAntiAliasing = l.m_bAntiAliasing;
                bool bDecoding = false;

                if (l is PersistentSeriesRenderingIntensityLayer)           // Intensity map.
                {
                    bDecoding = ((PersistentSeriesRenderingIntensityLayer)l).m_bUseDecodeEffect;
                }

                int iWidth = l.m_iWidth;
                int iHeight = l.m_iHeight;

                A.BB resultTexture = l.TT;
                // Three paths. With decode and antialiasing, the decode pass writes into QKB and
                // the antialias pass then takes QKB to the original target. With decode only, the
                // decode pass goes straight to the current target. Otherwise TT is passed once.
                bool bNeeded = bDecoding && bAntiAliasing; 

                DX9.Surface resultSurface = null;
                DX9.Surface incomingSurface = null;

                if (bDecoding)                                     // Intensity map.
                {
                    PersistentSeriesRenderingIntensityLayer intensLayer = (PersistentSeriesRenderingIntensityLayer)l;
                    if (bNeeded)
                    {
                        // The current target is kept so it can be rebound after the decode pass
                        // into QKB; it is disposed at the end.
                        incomingSurface = m_rd.EL ();

                        // QKB is resized or recreated by the same SZ and RZ rule used in
                        // EndLayerRendering, so a texture swapped in there may be discarded here.
                        if (intensLayer.QKB != null)
                        {
                            if (intensLayer.QKB.C != SZ || intensLayer.QKB.F != RZ)
                            {
                                intensLayer.QKB.Dispose();
                                intensLayer.QKB = null;
                            }
                        }

                        if (intensLayer.QKB == null || intensLayer.QKB.I)
                        {
                            intensLayer.QKB = m_rd.PJ(SZ, RZ);
                        }

                        resultSurface = intensLayer.QKB.G.GetSurfaceLevel(0);
                        m_rd.TD.SetRenderTarget(0, resultSurface);
                        m_rd.TD.Clear(DX9.ClearFlags.Target | DX9.ClearFlags.ZBuffer | DX9.ClearFlags.Stencil, new SharpDX.ColorBGRA(intensLayer.m_clearColor), 0f, 0);
                    }

                    m_rd.HC = m_rd.CG(A.JJ.h.PaletteHistory, new int[] { iColorStepCount });

                    m_rd.HC.Technique = A.DK.B (22729);

                    LNC (intensLayer.m_palette, false);

                    // Gradient palettes pass 0 and every other palette type passes 1, together
                    // with the palette's minimum and the m_dMaxValue of its last BJB entry.
                    int iPaletteType = 1;
                    if (intensLayer.m_palette.m_type == PaletteType.Gradient)
                        iPaletteType = 0;

                    m_rd.HC.SetValue(A.DK.B (22780), iPaletteType);
                    m_rd.HC.SetValue(A.DK.B (21334), (float)intensLayer.m_palette.m_dMinValue);
                    m_rd.HC.SetValue(A.DK.B (21367), (float)intensLayer.m_palette.BJB[intensLayer.m_palette.BJB.Count - 1].m_dMaxValue);

                    m_rd.HC.CommitChanges();

                    m_rd.HC.Begin();
                    m_rd.HC.BeginPass(0);

                    // When the layer size differs from SZ by RZ, the corners are taken from SZ and
                    // RZ. Both branches pass the same texture, so only the extent differs.
                    if (iWidth != SZ || iHeight != RZ)
                    {
                        m_rd.UH(resultTexture, 0, 0, SZ - 1, RZ - 1);
                    }
                    else
                        m_rd.UH(resultTexture, 0, 0, iWidth - 1, iHeight - 1);

                    m_rd.HC.EndPass();
                    m_rd.HC.End();

                    // Rebinds the saved target, so that the antialias pass below draws QKB to
                    // where the layer would otherwise have gone.
                    if (bNeeded)
                        m_rd.TD.SetRenderTarget(0, incomingSurface);
                }

                if (bAntiAliasing)
                {
                    m_rd.HC = m_rd.CG(A.JJ.h.F, null);
                    m_rd.HC.Technique = A.DK.B (21475);

                    // The two values are the reciprocals of SZ-1 and RZ-1, or of the layer size
                    // minus one when it matches. For example, a width of 801 gives 1/800 =
                    // 0.00125.
                    if (iWidth != SZ || iHeight != RZ)
                    {
                        m_rd.HC.SetValue(A.DK.B (21496), 1.0f / (SZ - 1));
                        m_rd.HC.SetValue(A.DK.B (21517), 1.0f / (RZ - 1));
                    }
                    else
                    {
                        m_rd.HC.SetValue(A.DK.B (21496), 1.0f / (iWidth - 1));
                        m_rd.HC.SetValue(A.DK.B (21517), 1.0f / (iHeight - 1));
                    }

                    m_rd.HC.CommitChanges();
                    m_rd.HC.Begin();
                    m_rd.HC.BeginPass(0);
                }

                A.BB finalTexture = resultTexture;

                if (bNeeded)
                    finalTexture = ((PersistentSeriesRenderingIntensityLayer)l).QKB;

                // In the decode-without-antialiasing case this second pass is skipped, because the
                // decode pass already drew the layer to the current target.
                if (bNeeded == true || bDecoding == false)
                {
                    if (iWidth != SZ || iHeight != RZ)
                    {
                        m_rd.UH(finalTexture, 0, 0, SZ - 1, RZ - 1);
                    }
                    else
                    {
                        m_rd.UH(finalTexture, 0, 0, iWidth - 1, iHeight - 1);
                    }
                }

                if (bAntiAliasing)
                {
                    m_rd.HC.EndPass();
                    m_rd.HC.End();
                }

                l.m_bTexturePresentedOnBackbufferAtLeastOnce = true;

                // resultSurface exists only in the decode-and-antialias case, so its disposal is
                // tied to bNeeded.
                if (bNeeded)
                {
                    resultSurface.Dispose();
                }
                if (incomingSurface != null)
                {
                    // We need to dispose the previous Surface object explicitly to release the corresponding DirectX 9
                    // surface handle.
                    incomingSurface.Dispose();
                }
            }
            catch
            {
            }
        }
        #endregion
        #region  DiscardLayerTextures
        /// <summary>
        /// Discard textures.
        /// </summary>
        internal void DiscardLayerTextures ()
        {
            // Tolerates a missing view or layer list and calls XFD on every layer in AFB.
            if ((object)m_viewXY != null)
            {
                if ((object)m_viewXY.AFB != null)
                {
                    foreach (PersistentSeriesRenderingLayerBase l in m_viewXY.AFB)
                    {
                        l.XFD();
                    }
                }
            }
        }
        #endregion

        #region   RoundToPixel
        /// <summary>
        /// Rounds with error carry: the fraction lost is kept in ZF and added to the next call.
        /// Example: 10.3 with ZF 0 returns 10 and leaves ZF 0.3. The next 10.3 becomes 10.6 and
        /// returns 11, leaving ZF -0.4. Negative values round away from zero.
        /// </summary>
        private float RoundToPixel (PointLineSeriesBase series, float iPixPos)
        {
            float fRemainder = iPixPos + series.ZF;
            int iPixPosFinal;
            if (fRemainder >= 0) iPixPosFinal = (int)(fRemainder + 0.5f);
            else iPixPosFinal = (int)(fRemainder - 0.5f);
            series.ZF = fRemainder - iPixPosFinal;
            return iPixPosFinal;
        }

        /// <summary>
        /// Same error-carrying rounding as the PointLineSeriesBase overload, using the StockSeries'
        /// own ZF.
        /// </summary>
        private float RoundToPixel (StockSeries series, float iPixPos)
        {
            float fRemainder = iPixPos + series.ZF;
            int iPixPosFinal;
            if (fRemainder >= 0) iPixPosFinal = (int)(fRemainder + 0.5f);
            else iPixPosFinal = (int)(fRemainder - 0.5f);
            series.ZF = fRemainder - iPixPosFinal;
            return iPixPosFinal;
        }

        #endregion 
        #region  CreateErrorBars
        /// <summary>
        /// Only PointLineSeries and FreeformPointLineSeries whose m_pointsType is ErrorPoints get
        /// bars. Segment 0 writes to HT and JT, and any other segment writes to IT and KT. X and Y
        /// bars each add one primitive to their own list.
        /// </summary>
        private void CreateErrorBars (PointLineSeriesBase series, double dMin, double dMax, int nSegment, double dOffset, int iLayer, int iMode)
        {
            if (series is PointLineSeries || series is FreeformPointLineSeries)
            {
                PointLineSeries pls = series as PointLineSeries;
                FreeformPointLineSeries fpls = series as FreeformPointLineSeries;
                bool bErrorPoints = false;
                ErrorBarSettings ebs = null;
                List<A.XI> primList = null;
                List<A.XI> primListY = null;
                if (!(null == pls))
                {
                    bErrorPoints = pls.m_pointsType == PointsType.ErrorPoints;
                    ebs = pls.m_errorBarSettings;
                    primList = nSegment == 0 ? pls.HT : pls.IT;
                    primListY = nSegment == 0 ? pls.JT : pls.KT;
                }
                else if (!(null == fpls))
                {
                    bErrorPoints = fpls.m_pointsType == PointsType.ErrorPoints;
                    ebs = fpls.m_errorBarSettings;
                    primList = nSegment == 0 ? fpls.HT : fpls.IT;
                    primListY = nSegment == 0 ? fpls.JT : fpls.KT;
                }

                if (ebs != null)
                {
                    if (bErrorPoints)
                    {
                        if (ebs.m_bShowXError || ebs.m_bShowYError)
                        {
                            int iEndLen = ebs.m_iEndLength;
                            SeriesErrorPoint[] arrErrorPoints = null;

                            if (!(null == pls))
                            {
                                // AQB receives the view range, SZ, the view's left and right
                                // margins, the segment, the offset and the mode. A null result
                                // counts as zero points, and then no primitive is added.
                                arrErrorPoints = pls.AQB(dMin, dMax, SZ, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, nSegment, dOffset, iMode);
                            }
                            else
                            {
                                arrErrorPoints = fpls.AQB(dMin, dMax, SZ, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, nSegment, dOffset, iMode);
                            }

                            int pointCount = 0;
                            if (arrErrorPoints != null)
                            {
                                pointCount = arrErrorPoints.Length;
                            }
                            if (ebs.m_bShowXError)
                            {
                                if (pointCount > 0)					// ErrorPoint count > 0 ?
                                {
                                    // Vertices 0 and 1 form the main bar, 2 and 3 the cap at the
                                    // minus end, and 4 and 5 the cap at the plus end.
                                    PointFloat[] slineErrors = new PointFloat[pointCount * 6];					// Each point has 3 lines and 2 vertices per line.

                                    // The bar ends are pulled in by half the line thickness. With
                                    // thickness 3, cx 100, minus 10 and plus 20, the bar runs from
                                    // 91.5 to 118.5 while the caps stay at 90 and 120.
                                    float lineOffsetX = ebs.m_iXThickness / 2f;
                                    for (int n = 0; n < pointCount; n++)
                                    {
                                        float cx = (float)(arrErrorPoints[n].X);
                                        float cy = (float)(arrErrorPoints[n].Y);

                                        #region  Cap1 (left point)

                                        slineErrors[n * 6].X = (float)(cx - arrErrorPoints[n].ErrorXMinus + lineOffsetX);
                                        slineErrors[n * 6].Y = cy;
                                        slineErrors[n * 6 + 1].X = (float)(cx + arrErrorPoints[n].ErrorXPlus - lineOffsetX);
                                        slineErrors[n * 6 + 1].Y = cy;


                                        slineErrors[n * 6 + 2].X = (float)(cx - arrErrorPoints[n].ErrorXMinus);
                                        // iEndLen / 2 is integer division, so an end length of 5
                                        // gives a cap from cy-2 to cy+3.
                                        slineErrors[n * 6 + 2].Y = cy - iEndLen / 2;

                                        slineErrors[n * 6 + 3].X = (float)(cx - arrErrorPoints[n].ErrorXMinus);
                                        slineErrors[n * 6 + 3].Y = slineErrors[n * 6 + 2].Y + iEndLen;

                                        #endregion

                                        #region  Cap2 (right point)

                                        slineErrors[n * 6 + 4].X = (float)(cx + arrErrorPoints[n].ErrorXPlus);
                                        // The plus-end cap reuses the Y values of the minus-end
                                        // cap, so both caps have the same length and position.
                                        slineErrors[n * 6 + 4].Y = slineErrors[n * 6 + 2].Y;


                                        slineErrors[n * 6 + 5].X = (float)(cx + arrErrorPoints[n].ErrorXPlus);
                                        slineErrors[n * 6 + 5].Y = slineErrors[n * 6 + 3].Y;

                                        #endregion
                                    }


                                    // Rendering primitives.

                                    LineStyle ls = new LineStyle((IChartNode)null);


                                    ls.m_fWidth = ebs.m_iXThickness;
                                    ls.m_color = ebs.m_colorX;

                                    // A non-zero K or a set SE triggers highlighting. Blink also
                                    // increments QZ and blends toward BZ, Simple blends toward
                                    // DefaultColors.I, and any other mode only clears RE.
                                    if (series.K != 0 || series.SE)
                                    {
                                        if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                                        {
                                            series.RE = true;
                                            QZ++;
                                            ls.m_color = ChartTools.CalcGradient (ls.m_color, BZ, 50.0d);
                                        }
                                        else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
                                        {
                                            series.RE = true;
                                            ls.m_color = ChartTools.CalcGradient (ls.m_color, DefaultColors.I, 50.0d);
                                        }
                                        else
                                        {
                                            series.RE = false;
                                        }
                                    }

                                    // The X bars for all points go into primList as a single
                                    // primitive, which MergeErrorBarPrimitives later combines with
                                    // the list's other entries.
                                    primList.Add(m_rd.ZG (slineErrors, true, ls, false, false));
                                }
                            }

                            if (ebs.m_bShowYError)
                            {
                                if ((null != arrErrorPoints) && (0 < pointCount))
                                {
                                    PointFloat[] slineErrors = new PointFloat[pointCount * 6];	// Each point has 3 lines and 2 vertices per line.
                                    // The bar ends extend past the caps by half the Y thickness.
                                    // The sign flips when the series' JB is reversed, so that the
                                    // bar ends then fall inside the caps.
                                    float lineOffsetX = ebs.m_iYThickness / 2f;
                                    if (series.JB.m_bReversed)
                                    {
                                        lineOffsetX = -lineOffsetX;
                                    }

                                    for (int n = 0; n < pointCount; n++)
                                    {
                                        float cx = (float)(arrErrorPoints[n].X);
                                        float cy = (float)(arrErrorPoints[n].Y);

                                        #region  Cap1 (top point)

                                        slineErrors[n * 6].X = cx;
                                        slineErrors[n * 6].Y = (float)(cy - arrErrorPoints[n].ErrorYPlus - lineOffsetX);

                                        slineErrors[n * 6 + 1].X = cx;
                                        slineErrors[n * 6 + 1].Y = (float)(cy + arrErrorPoints[n].ErrorYMinus + lineOffsetX);

                                        // The same integer halving applies horizontally: an end
                                        // length of 5 spans cx-2 to cx+3 on both caps.
                                        slineErrors[n * 6 + 2].X = cx - iEndLen / 2;
                                        slineErrors[n * 6 + 2].Y = (float)(cy - arrErrorPoints[n].ErrorYPlus);

                                        slineErrors[n * 6 + 3].X = slineErrors[n * 6 + 2].X + iEndLen;
                                        slineErrors[n * 6 + 3].Y = (float)(cy - arrErrorPoints[n].ErrorYPlus);

                                        #endregion

                                        #region  Cap2 (bottom point)

                                        slineErrors[n * 6 + 4].X = slineErrors[n * 6 + 2].X;
                                        slineErrors[n * 6 + 4].Y = (float)(cy + arrErrorPoints[n].ErrorYMinus);

                                        slineErrors[n * 6 + 5].X = slineErrors[n * 6 + 3].X;
                                        slineErrors[n * 6 + 5].Y = (float)(cy + arrErrorPoints[n].ErrorYMinus);

                                        #endregion
                                    }

                                    #region  Rendering primitives

                                    LineStyle ls = new LineStyle((IChartNode)null);
                                    ls.m_fWidth = ebs.m_iYThickness;
                                    ls.m_color = ebs.m_colorY;

                                    if (series.K != 0 || series.SE)
                                    {
                                        if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                                        {
                                            series.RE = true;
                                            QZ++;
                                            ls.m_color = ChartTools.CalcGradient (ls.m_color, BZ, 50.0d);
                                        }
                                        else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
                                        {
                                            series.RE = true;
                                            ls.m_color = ChartTools.CalcGradient (ls.m_color, DefaultColors.I, 50.0d);
                                        }
                                        else
                                        {
                                            series.RE = false;
                                        }
                                    }

                                    // Y bars are kept in primListY, apart from the X bars, so each
                                    // kind is merged and shown independently.
                                    primListY.Add(m_rd.ZG (slineErrors, true, ls, false, false));

                                    #endregion
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region  MergeErrorBarPrimitives
        private void MergeErrorBarPrimitives (PointLineSeriesBase series, int nSegment, float fPosition, bool bInverse)
        {
          
            // Missing A or B owners are set from m_viewXY first. Without both IB and JB the method
            // returns before reading any settings.
            if (null == series.A || null == series.B)
            {
                series.SetSubNodeOwners(m_viewXY);
            }
            
            if (null == series.IB || null == series.JB)
            {
                return;
            }

            A.XI ep = null;

            // Select appropriate point-array.
            List<A.XI> primList = null;
            List<A.XI> primListY = null;
            ErrorBarSettings ebs = null;
            if (series is PointLineSeries)
            {
                PointLineSeries pls = series as PointLineSeries;
                primList = nSegment == 0 ? pls.HT : pls.IT;
                primListY = nSegment == 0 ? pls.JT : pls.KT;
                ebs = pls.m_errorBarSettings;
            }
            else if (series is FreeformPointLineSeries)
            {
                FreeformPointLineSeries fpls = series as FreeformPointLineSeries;
                primList = nSegment == 0 ? fpls.HT : fpls.IT;
                primListY = nSegment == 0 ? fpls.JT : fpls.KT;
                ebs = fpls.m_errorBarSettings;
            }
            if (ebs == null)
            {
                return;
            }

            // Stop rendering.
            bool bWasRunning = m_rd.FC;
            m_rd.DG(false);

            if (ebs.m_bShowXError)
            {
                if (null != primList)
                {
                    if (0 < primList.Count)
                    {
                        // In Scrolling mode, VI is used for segment 0 when bInverse is set and UI
                        // otherwise, both with fPosition. Every other scroll mode uses UI without
                        // a position.
                        if (series.IB.m_enumScrollMode == XAxisScrollMode.Scrolling)
                        {
                            if (bInverse && nSegment == 0)
                            {
                                ep = m_rd.VI (primList, fPosition);
                            }
                            else
                            {
                                ep = m_rd.UI(primList, fPosition);
                            }
                        }
                        else
                        {
                            // Default.
                            ep = m_rd.UI (primList);
                        }

                        // Actual clean.
                        primList.Clear();
                        if (null != ep)
                        {
                            primList.Add(ep);
                            m_rd.WI (ep);
                        }
                    }
                }
            }

            if (ebs.m_bShowYError)
            {
                if (null != primListY)
                {
                    if (0 < primListY.Count)
                    {
                        if (series.IB.m_enumScrollMode == XAxisScrollMode.Scrolling)
                        {
                            if (bInverse && nSegment == 0)
                            {
                                ep = m_rd.VI (primListY, fPosition);
                            }
                            else
                            {
                                ep = m_rd.UI(primListY, fPosition);
                            }
                        }
                        else
                        {
                            // Default.
                            ep = m_rd.UI (primListY);
                        }

                        // Actual clean.
                        primListY.Clear();
                        if (null != ep)
                        {
                            primListY.Add(ep);
                            m_rd.WI (ep);
                        }
                    }
                }
            }

            // Resume rendering.
            if (bWasRunning)
            {
                m_rd.DG(true);
            }
        }
        #endregion

        #region  RenderStockSeries
        /// <summary>
        /// Draws only the stock series whose m_bBehindLineSeries equals bBehindLineSeries and whose
        /// IB is this axis. Each is clipped to the graph area or its stack segment, and the clip is
        /// left at the graph area afterwards.
        /// </summary>
        private void RenderStockSeries (AxisX axis, double dMin, double dMax, int nSegment, double dOffset, int iLayer, bool bBehindLineSeries)
        {
            if (null == m_rd)
            {
                return;
            }

            // The filtered list is passed to VNC even when it is empty.
            IList<StockSeries> listFinal = new List<StockSeries>(m_viewXY.m_listStockStickSeries.Count);

            // Add data that matches.
            foreach (StockSeries v in m_viewXY.m_listStockStickSeries)
            {
                if (bBehindLineSeries == v.m_bBehindLineSeries)
                {
                    listFinal.Add(v);
                }
            }

            VNC (listFinal, iLayer, dOffset, nSegment, axis, dMin, dMax);

            D.RectangleF graphRect;

            // Segment 0 takes the axis's CS rectangle and any other segment takes DS.
            if (nSegment == 0)
                graphRect = (D.RectangleF)(axis.CS);
            else
                graphRect = (D.RectangleF)(axis.DS);

            //
            // Render capabilities Stack/Segmented support.
            //
            float fAxisGraphSegmentTop;
            float fAxisGraphHeight;
            D.RectangleF finalRect;

            // Stacked is the default when the view has no axis layout; clipping to the segment
            // applies only to Stacked or Segmented layouts.
            YAxesLayout yaxLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
                yaxLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

            foreach (StockSeries s in listFinal)
            {
                if (s.IB == axis)
                {
                    if (!(s.JB == null))
                    {
                        s.JB.GetGraphSegmentTopAndHeight(out fAxisGraphSegmentTop, out fAxisGraphHeight);

                        finalRect = graphRect;

                        if (s.m_bLimitYToStackSegment)
                        {
                            if (yaxLayout == YAxesLayout.Stacked || yaxLayout == YAxesLayout.Segmented)
                            {
                                // Example: graph top 50 with height 400 and segment top 250 with
                                // height 300 intersect to top 250 with height 200, so the series
                                // cannot draw below the graph.
                                finalRect = new D.RectangleF(graphRect.Left, fAxisGraphSegmentTop, graphRect.Width, fAxisGraphHeight);
                                finalRect.Intersect(graphRect);		// Cut if need be.

                                m_rd.SG(finalRect);				// Clip.
                            }
                            else
                            {
                                m_rd.SG(graphRect);
                            }
                        }
                        else
                        {
                            m_rd.SG(graphRect);
                        }

                        // When UE is set, the stencil is cleared to DBB, KW is passed to UG and
                        // the HLC result to VG before TOC; WG is called after TOC only under the
                        // same condition.
                        if (null != s.UE)
                        {
                            m_rd.TD.Clear(DX9.ClearFlags.Stencil, DBB, 1.0f, 0);
                            m_rd.UG(KW);
                            A.XI sE = HLC (s, dMin, dMax, fAxisGraphSegmentTop, fAxisGraphHeight);
                            m_rd.VG(sE);
                        }

                        TOC (nSegment, s, finalRect);

                        if (null != s.UE)
                        {
                            m_rd.WG();
                        }

                        // Restore.
                        m_rd.SG(finalRect);

                        MPC (axis.m_dMinimum, axis.m_dMaximum, s, nSegment, iLayer);
                    }
                }
            }

            // Leaves the clip at the whole graph area for whatever is drawn next in this segment.
            m_rd.SG(graphRect);
        }
        #endregion


        #endregion


    #endregion
    }
#endregion
}
