/*
 * Prepares and draws the point-line series bound to one X axis for one of two view indexes (0 or
 * 1), with helpers for high-low and stock series. HGD picks the series worth drawing and builds
 * their draw data in parallel. IGD picks the same series and draws them through MGD, either
 * straight to the current target or, with software enhanced anti-aliasing, into an offscreen
 * texture that is then copied back. MGD clips each series to its axis segments, runs the palette
 * shader set up by NGD and JGD, and draws lines, points and error bars. The shared renderer m_rd
 * carries effect, clip, stencil and render-target state between these calls, so their order
 * matters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Shapes;

using System.Windows.Threading;


using System.ComponentModel.Composition;

using IRenderingEngine = Arction.RenderingEngine.IRenderingEngine;
using DrawData = Arction.RenderingEngine.DrawData;
using PointFloat = Arction.RenderingDefinitions.PointFloat;
using EffectFlags = Arction.RenderingDefinitions.EffectFlags;
using RenderState = Arction.RenderingDefinitions.RenderState;
using GdipFont = System.Drawing.Font;
using GdipPoint = System.Drawing.Point;
using GdipSize = System.Drawing.Size;
using GdipColor = System.Drawing.Color;
using GdipRectangle = System.Drawing.Rectangle;
using GdipRectangleF = System.Drawing.RectangleF;
using GdipPointF = System.Drawing.PointF;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart : ContentControl, IChartNode, A.A, IWeakEventListener, IDisposable
    {
        /// <summary>
        /// Returns true as soon as one event marker of the series is visible; a null marker list
        /// counts as empty and gives false.
        /// </summary>
        private bool GGD(SeriesXY.PointLineSeriesBase series) {
            for (int i = series.m_listSeriesEventMarkers != null ? series.m_listSeriesEventMarkers.Count : 0, j = 0; j < i; j++) {
                if (series.m_listSeriesEventMarkers[j].m_bVisible)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Builds draw data for the series of one X axis. A series is kept when it is visible and
        /// IGC() holds, or when it has a visible event marker, so hidden series still get data for
        /// their markers.
        /// </summary>
        private void HGD(Arction.Wpf.Charting.Axes.AxisX axisX, double valueMin, double valueMax, int viewIndex, double position, int mode, bool refresh)
        {
            // Without a renderer there is nothing to build for; a view index outside 0..1 is
            // skipped.
            if (m_rd == null) return;
            if (viewIndex < 0 || viewIndex > 1) return; // During loading layout.

            System.Collections.Generic.IList<SeriesXY.PointLineSeriesBase> allLineSeries = m_viewXY.GetLineSeriesOfAxisX(axisX);

            System.Collections.Generic.List<SeriesXY.PointLineSeriesBase> drawSeries = new System.Collections.Generic.List<SeriesXY.PointLineSeriesBase>();
            foreach (SeriesXY.PointLineSeriesBase series in allLineSeries)
            {
                // && binds tighter than ||, so this reads (visible and IGC()) or GGD(series).
                if (series.m_bVisible && series.IGC() || GGD(series))
                {
                    drawSeries.Add(series);
                }

                // Runs for every series on the axis, kept or not, so F and H exist before any
                // later drawing.
                if (series.F == null || series.H == null)
                {
                    // Reset (series.PointCount was zero before) or points added after refresh view.
                    series.TDC(m_viewXY);
                }
            }

            if (0 < drawSeries.Count)
            {
                // Calls the list overload below, which builds each series on its own parallel
                // task.
                this.HGD(drawSeries, mode, position, viewIndex, valueMin, valueMax, refresh);
            }
        }

        /// <summary>
        /// Draws the kept series of one X axis, with the same filter and TDC step as the method
        /// above, then turns renderer anti-aliasing off at the end.
        /// </summary>
        private void IGD(Arction.Wpf.Charting.Axes.AxisX axisX, double valueMin, double valueMax, int viewIndex, double position, int mode)
        {
            if (m_rd == null) return;
            if (viewIndex < 0 || viewIndex > 1) return; // During loading layout.

            System.Collections.Generic.IList<SeriesXY.PointLineSeriesBase> allLineSeries = m_viewXY.GetLineSeriesOfAxisX(axisX);

            int iNSer = allLineSeries.Count;
            // An axis with no line series returns before any render state is touched.
            if (iNSer < 1) return;

            XAxisScrollMode enumAxisXScrollMode = axisX.m_enumScrollMode;

            System.Collections.Generic.List<SeriesXY.PointLineSeriesBase> drawSeries = new System.Collections.Generic.List<SeriesXY.PointLineSeriesBase>();
            foreach (SeriesXY.PointLineSeriesBase series in allLineSeries)
            {
                if (series.m_bVisible && series.IGC() || GGD(series))
                {
                    drawSeries.Add(series);
                }

                if (series.F == null || series.H == null)
                {
                    // Reset (series.PointCount was zero before) or points added after refresh view.
                    series.TDC(m_viewXY);
                }                
            }

            if (drawSeries.Count < 1) return;

            // Software anti-aliasing applies when the setting is the enum's zero value, or when it
            // is IfNotSupportedByHardware and the renderer reports no anti-alias support.
            bool enhancedAAIsSoftware = m_renderOptions.m_renderOptionsViewXY.m_enhancedAA == default(EnhancedAntiAliasing)
                ||
                m_renderOptions.m_renderOptionsViewXY.m_enhancedAA == EnhancedAntiAliasing.IfNotSupportedByHardware
                && (!m_rd.IsAntiAliasSupported());

            if (!enhancedAAIsSoftware)
            {
                // Hardware or no enhanced anti-aliasing: series go straight to the current render
                // target.
                this.MGD(drawSeries, viewIndex, axisX, valueMin, valueMax, false, mode);
            }
            else
            {
                int currentWidth = this.KS;
                int currentHeight = this.JS;
                // Stored so the series can be drawn offscreen and the result copied back onto this
                // target.
                int currentRenderTarget = m_rd.GetRenderTarget();
                
                // A texture in KT whose size no longer matches currentWidth by currentHeight goes
                // to CC; if KT is then negative, a new texture of the current size is created.
                if (0 <= KT && !m_rd.TextureSizeMatch(KT, currentWidth, currentHeight))
                    ExtensionsClass.CC(this, ref KT);

                if (KT < 0)
                    KT = m_rd.CreateRenderTargetTexture(currentWidth, currentHeight);                                

                // From here until the target is restored, series render into KT.
                m_rd.SetRenderTarget(0, ref KT, false);

                // Texture that we render into now
                if (m_viewXY.m_fillGraph != null)
                {
                    // The graph fill colour with alpha 0, or white, is the clear colour, so the
                    // texture starts transparent except where series draw.
                    System.Drawing.Color fillColor = System.Drawing.Color.FromArgb(0, m_viewXY.m_fillGraph.m_color);
                    m_rd.Clear(fillColor, 0f, 0);
                }
                else
                {
                    m_rd.Clear(System.Drawing.Color.White, 0f, 0);
                }

                this.MGD(drawSeries, viewIndex, axisX, valueMin, valueMax, false, mode);

                // The clip is saved so the copy can be limited to this view's graph area and then
                // restored.
                System.Drawing.RectangleF currClip = m_rd.GetClipRect();
                if (viewIndex == 1)
                    m_rd.SetClipRect(axisX.SK);
                else
                    m_rd.SetClipRect(axisX.RK);

                // If the copy effect fails to load, the method returns before copying the texture
                // back.
                m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.GpuProgram_Copy_RT_onto_RT, null));
                if (m_rd.CurrentEffectLoaded() == false)
                    return;

                // Render texture to the last render target action.
                m_rd.SetRenderTarget(0, ref currentRenderTarget, true);
                // After the previous target is restored through the ref, the local is set to -1.
                currentRenderTarget = -1;

                m_rd.CurrentEffectSetTechnique("DefaultTechnique");
                m_rd.CurrentEffectBegin();
                // The shader gets the size of one texel step; for a width of 801 this is 1 / 800 =
                // 0.00125.
                m_rd.CurrentEffectSetValue("gDimensionX", 1.0f / (currentWidth - 1));
                m_rd.CurrentEffectSetValue("gDimensionY", 1.0f / (currentHeight - 1));
                m_rd.CurrentEffectCommitChanges();

                m_rd.CurrentEffectBeginPass(0);
                // With NV equal to 9 the texture is drawn one pixel narrower and shorter than the
                // target; otherwise at full size.
                if (NV == 9) // DirectX 9
                    m_rd.DrawTexture(KT, 0, 0, currentWidth - 1, currentHeight - 1);
                else
                    m_rd.DrawTexture(KT, 0, 0, currentWidth, currentHeight);
                m_rd.CurrentEffectEndPass();

                m_rd.CurrentEffectEnd();

                m_rd.SetClipRect(currClip);
            }

            m_rd.EnableAntiAlias(false);
        }

        /// <summary>
        /// Passes one palette's steps to the current effect: for each step, its depth on the Y axis
        /// and its colour, under names built from the step index, then the step count.
        /// </summary>
        private void JGD(Arction.Wpf.Charting.Axes.AxisY axisY, ValueRangePalette palette, bool halfAlpha) {
            // HTB is rebuilt with TXD when its count differs from the step list's count, a null
            // list counting as zero.
            if (palette.HTB.Count != (palette.m_listSteps != null ? palette.m_listSteps.Count : 0))
                palette.TXD(); 
            int stepCount = palette.HTB.Count;
            for (int index = 0; index < stepCount; index++) {
                string indexText = index.ToString();
                // IPC maps the step's upper value onto the Y axis; that result is what the shader
                // receives as the step's depth.
                float depth = axisY.IPC(palette.HTB[index].m_dMaxValue);
                string name = global::A.DM.C(27771) + indexText + global::A.DM.C(4187);
                m_rd.CurrentEffectSetValue(name, depth);
                System.Drawing.Color color = palette.HTB[index].m_color;
                // Alpha is halved by integer division: 255 becomes 127, 1 becomes 0.
                if (halfAlpha)
                    color = System.Drawing.Color.FromArgb(color.A / 2, color.R, color.G, color.B);
                SharpDX.Color4 color4 = ExtensionsClass.ColorToVector(color);
                m_rd.CurrentEffectSetValue(global::A.DM.C(27826) + indexText + global::A.DM.C(4187), color4);
            }
            m_rd.CurrentEffectSetValue(global::A.DM.C(27708), stepCount);
        }

        private void HGD(System.Collections.Generic.List<SeriesXY.PointLineSeriesBase> seriesList, int mode, double position, int viewIndex, double valueMin, double valueMax, bool refresh)
        {
            int count = seriesList.Count;
            if (count == 0) return;
            // Each iteration touches only its own series, so series are prepared concurrently: each
            // series' line, point and error bar draw data of the view are built for the range.
            System.Threading.Tasks.Parallel.For(0, count, global::A.RL.I, (int index) =>
            {
                CreatePointLineSeriesDrawData(seriesList[index], viewIndex, valueMin, valueMax, position, mode, refresh);
            });
        }

        /// <summary>
        /// Prepares high-low series in parallel. Mode 0 builds data at one position, any other mode
        /// up to valueMax; valueMin is not passed on.
        /// </summary>
        private void KGD(System.Collections.Generic.IList<SeriesXY.HighLowSeriesBase> seriesList, int mode, double position, int viewIndex, double valueMin, double valueMax)
        {
            int count = seriesList.Count;
            if (count == 0) return;
            System.Threading.Tasks.Parallel.For(0, count, global::A.RL.I, (int index) =>
            {
                // BFB(mode) runs before the mode-specific step on the same series.
                seriesList[index].BFB(mode);

                if (mode == 0)
                    seriesList[index].YFB(position, viewIndex);
                else
                    seriesList[index].ZFB(valueMax, viewIndex);
            });
        }

        /// <summary>
        /// Prepares stock series in parallel. Mode 0 passes one position and the X axis; any other
        /// mode passes the whole valueMin to valueMax range.
        /// </summary>
        private void LGD(System.Collections.Generic.IList<SeriesXY.StockSeries> seriesList, int mode, double position, int viewIndex, Arction.Wpf.Charting.Axes.AxisX axisX, double valueMin, double valueMax)
        {
            int count = seriesList.Count;
            if (count == 0) return;
            System.Threading.Tasks.Parallel.For(0, count, global::A.RL.I, (int index) =>
            {
                seriesList[index].UFB(mode);

                if (mode == 0)
                    seriesList[index].EGB(position, viewIndex, axisX);
                else
                    seriesList[index].FGB(valueMin, valueMax, viewIndex, axisX);
            });
        }

        /// <summary>
        /// Draws each series of the list in the current view, in list order. A series that is
        /// hidden (unless drawHidden), has a negative axis index, has no MB, has WLB set, or clips
        /// to zero width is skipped. It throws ChartException when DNE or ENE rejects a series.
        /// </summary>
        private void MGD(System.Collections.Generic.List<SeriesXY.PointLineSeriesBase> seriesList, int viewIndex, Axes.AxisX axisX, double valueMin, double valueMax, bool drawHidden, int mode, int reserved = -1)
        {
            System.Drawing.RectangleF graphRect;
            // Base clip: view 0 uses RK of the X axis, any other index SK.
            if (viewIndex == 0)
                graphRect = axisX.RK;
            else
                graphRect = axisX.SK;

            int maxPaletteSteps = 0;
            bool usePalette = false;
            // First pass over all series: every palette's HTB is brought in line with its steps,
            // and the largest step count sizes the shared palette shader.
            foreach (SeriesXY.PointLineSeriesBase series in seriesList) {
                int stepCount = (series.m_palette.m_listSteps != null ? series.m_palette.m_listSteps.Count : 0);
                if (series.m_palette.HTB == null || stepCount != series.m_palette.HTB.Count)
                    series.m_palette.TXD();
                if (maxPaletteSteps < series.m_palette.HTB.Count)
                    maxPaletteSteps = series.m_palette.HTB.Count;
                // The palette effect is loaded once if any series uses a palette with at least one
                // step.
                usePalette |= series.m_bUsePalette && series.m_palette != null && stepCount > 0;
            }

            if (usePalette) {
                m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.GpuProgram_Palette, new int[] { maxPaletteSteps }));

                // Without the palette effect nothing is drawn.
                if (m_rd.CurrentEffectLoaded() == false)
                    return;

                m_rd.CurrentEffectSetTechnique("PaletteTechnique");
            }

            // With no axis layout set, Y axes count as Layered, so the stack-segment clip below
            // does not apply.
            YAxesLayout yAxesLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
                yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

            // Passes true to EnableAntiAlias when AntiAliasActive() is false; each series sets its
            // own value again below.
            m_rd.EnableAntiAlias(m_rd.AntiAliasActive() == false);

            for (int i = 0; i < seriesList.Count; i++) {
                SeriesXY.PointLineSeriesBase series = seriesList[i];
                 
                if (!series.m_bVisible && !drawHidden)
                    continue;

                if (series.m_iAssignXAxisIndex < 0 || series.m_iAssignYAxisIndex < 0)
                    continue;

                // Draw data is rebuilt first when GTD reports it is not ready for this view.
                if (!series.GTD(m_viewXY))
                    series.TDC(m_viewXY);

                if (!m_viewXY.DNE(series))
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.DM.C(29608), false);

                if (!m_viewXY.ENE(series))
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.DM.C(29740), false);

                // NB takes precedence over the axis at m_iAssignYAxisIndex.
                Arction.Wpf.Charting.Axes.AxisY axisY = series.NB; // Custom Y axis associated.
                if (axisY == null)
                {
                    int YAxesCount = (m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0);
                    if (series.m_iAssignYAxisIndex >= YAxesCount) // Can be that live series are being updated faster than axis is created :(
                        continue;

                    axisY = m_viewXY.m_listYAxes[series.m_iAssignYAxisIndex];
                }

                if (series.MB == null || series.WLB)
                    continue;

                // The flag is recomputed for this series alone; a series without palette steps
                // draws without the effect even when others use it.
                usePalette = series.m_bUsePalette && series.m_palette != null && (series.m_palette.m_listSteps != null ? series.m_palette.m_listSteps.Count : 0) > 0;
                if (usePalette) {
                    // Sets this series' palette parameters, then begins the effect; every later
                    // exit from this iteration must end it.
                    this.NGD(axisY, series.m_palette);
                    m_rd.CurrentEffectBegin();
                }

                m_rd.EnableAntiAlias(series.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);

                GdipRectangleF clipRect = graphRect;

                float segmentTop;
                float vHeight;
                // segmentTop and vHeight give the Y segment used by the stack clip and by VDD
                // below.
                axisY.GetGraphSegmentTopAndHeight(out segmentTop, out vHeight);

                // Limiting to the stack segment only applies with Stacked or Segmented layouts.
                // The clip takes the Y axis segment's top and height, and its width comes from
                // XCC, or from the current X segment (when it is in the list) when the border renders behind series.
                if (series.m_bLimitYToStackSegment) {
                    if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented) {
                        GdipRectangleF rect = new GdipRectangleF();

                        // The X segment is used only when the border renders behind series and TK
                        // is a valid index into WK.A.
                        if (m_viewXY.Border.m_RenderBehindSeries == false || !((0 <= axisX.TK) && (axisX.TK < axisX.WK.A.Count))){
                            rect = new GdipRectangleF(m_viewXY.XCC.Left, segmentTop, m_viewXY.XCC.Width, vHeight);
                        }
                        else{
                            global::A.VH XSegm = axisX.WK.A[axisX.TK];
                            rect = new GdipRectangleF((float)XSegm.J.X, segmentTop, XSegm.J.Width, vHeight);
                        }
                        rect.Intersect(graphRect);
                        clipRect = rect;
                    }
                }

                // View 0 clips further to the current X segment. With m_bContinuousOverScaleBreak
                // and a break index, the gap after the segment is added so the line crosses it: a
                // segment at X 100, width 200 with gap 10 becomes width 210, or X 90 on a reversed
                // axis.
                if (viewIndex == 0)
                {
                    int count = axisX.WK.A.Count;
                    if ((0 <= axisX.TK) && (axisX.TK < count))
                    {
                        global::A.VH XSegm = axisX.WK.A[axisX.TK];
                        GdipRectangleF rect = XSegm.J;
                        if ((series.m_bContinuousOverScaleBreak) && (0 <= XSegm.I))
                        {
                            float segmentGap = axisX.IL[XSegm.I].m_fGap;

                            rect.Width += segmentGap;

                            if (axisX.m_bReversed)
                                rect.X -= segmentGap;
                        }
                        rect.Intersect(clipRect);
                        clipRect = rect;
                    }   
                }

                // An empty clip ends the begun effect before skipping, so Begin and End stay
                // paired.
                if (clipRect.Width <= 0)
                {
                    if (usePalette)
                        m_rd.CurrentEffectEnd();
                    continue; // Segment series is outside of axis scope.
                }

                m_rd.SetClipRect(clipRect);

                // When ZKB is set, the stencil is cleared, FZ is drawn into it and VDD's area for
                // this series is removed, which limits the drawing below; the stencil is turned
                // off after THD.
                if (series.ZKB != null) {
                    m_rd.ClearStencil(SU, 0);
                    m_rd.DrawDataAsStencil(this.FZ);
                    Arction.RenderingEngine.DrawData drawData = this.VDD(series, valueMin, valueMax, segmentTop, vHeight);
                    m_rd.ClearDataFromStencil(drawData);
                    Arction.RenderingEngine.DrawData.DisposeAndNull(ref drawData);
                }

                bool usesError = false;
                // Only PointLineSeries and FreeformPointLineSeries have error bar settings; other
                // series draw none.
                if (series is SeriesXY.PointLineSeries)
                {
                    SeriesXY.PointLineSeries axy = series as SeriesXY.PointLineSeries;
                    usesError = axy.m_errorBarSettings.m_bShowXError || axy.m_errorBarSettings.m_bShowYError;
                }
                else if (series is SeriesXY.FreeformPointLineSeries)
                {
                    SeriesXY.FreeformPointLineSeries axy = series as SeriesXY.FreeformPointLineSeries;
                    usesError = axy.m_errorBarSettings.m_bShowXError || axy.m_errorBarSettings.m_bShowYError;
                }
                
                double seriesFirstViewPortXValue = series.m_stat.VisibleXMin;

                if (usePalette)
                    m_rd.CurrentEffectBeginPass(0);

                // Error bars are drawn before the line, and inside the palette pass when a palette
                // is active.
                if (usesError)
                    DHD(series, viewIndex, 0, false);

                m_rd.SetRenderState(RenderState.AlphaBlendEnable, true);
                m_rd.SetRenderState(RenderState.AntialiasedLineEnable, series.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);

                // MGC picks which entry of ZLB and DMB this series draws from in view 0.
                int index = series.MGC();

                if (series.m_bVisible || drawHidden) {
                    if (series.m_bLineVisible)
                    {
                        if (viewIndex == 0) {
                            // In view 0 a Scrolling axis draws the first line draw data directly;
                            // other modes use the vertex buffer NMB with OMB when present. Any
                            // other view index uses AMB.
                            if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling) { // Default axis
                                if (series.ZLB[index].L.Count > 0)
                                    m_rd.DrawWithDrawData(series.ZLB[index].L[0]);
                            }
                            else
                            {
                                Arction.RenderingEngine.DrawData lineData = null;
                                if (series.ZLB[index].L.Count > 0)
                                    lineData = series.ZLB[index].L[0];

                                if (lineData != null)
                                {
                                    if (series.NMB != null)
                                        m_rd.DrawWithVertexBufferData(series.NMB, lineData, series.OMB);
                                    else
                                        m_rd.DrawWithDrawData(lineData);
                                }
                            }
                        }
                        else {
                            if (series.AMB.Count > 0)
                            m_rd.DrawWithDrawData(series.AMB[0]);
                        }
                    }
                }

                // The palette pass covers only the line and error bars; points and THD draw after
                // it ends.
                if (usePalette)
                {
                    m_rd.CurrentEffectEndPass();
                    m_rd.CurrentEffectEnd();
                }

                if (series.m_bVisible || drawHidden)
                {
                    if (series.m_bPointsVisible) {
                        // A non-negative LMB is a point texture: it is drawn over the intersection
                        // of the view's graph area with XCC, and MMB keeps that area's top-left
                        // corner.
                        if (0 <= series.LMB) {
                            if (viewIndex == 0) {
                                GdipRectangle rect = GdipRectangle.Intersect(axisX.RK, m_viewXY.XCC);
                                series.MMB = new PointFloat(rect.X, rect.Y);

                                // JU records whether LMB is still a live texture.
                                JU = m_rd.IsTextureDisposed(series.LMB) == false;
                                // As for the offscreen copy above, the NV 9 path draws at the
                                // exact size and the other path one pixel wider and taller.
                                if (NV == 9) // DirectX9
                                    m_rd.DrawTexture(series.LMB, rect.Left, rect.Top, rect.Width, rect.Height);
                                else
                                    m_rd.DrawTexture(series.LMB, rect.Left, rect.Top, rect.Width + 1, rect.Height + 1);
                            }
                            else {
                                GdipRectangle rect = GdipRectangle.Intersect(axisX.SK, m_viewXY.XCC);
                                series.MMB = new PointFloat(rect.X, rect.Y);

                                JU = m_rd.IsTextureDisposed(series.LMB) == false;
                                if (NV == 9) // DirectX9
                                    m_rd.DrawTexture(series.LMB, rect.Left, rect.Top, rect.Width, rect.Height);
                                else
                                    m_rd.DrawTexture(series.LMB, rect.Left, rect.Top, rect.Width + 1, rect.Height + 1);
                            }
                        } else {
                            // Without a point texture, point draw data is drawn with the point
                            // style's own anti-aliasing setting.
                            m_rd.EnableAntiAlias(series.m_pointStyle.m_bAntialiasing);

                            if (viewIndex == 0) {
                                if (series.DMB[index].L.Count > 0)
                                    m_rd.DrawWithDrawData(series.DMB[index].L[0]);
                            }
                            else {
                                if (series.EMB.Count > 0)
                                    m_rd.DrawWithDrawData(series.EMB[0]);
                            }
                        }
                    }
                }

                // THD runs for every series that reaches this point, after its line and points and
                // before the stencil is turned off.
                this.THD(valueMin, valueMax, series, viewIndex, mode);

                if (series.ZKB != null) {
                    m_rd.DisableStencil();
                }
            }
        }

        /// <summary>
        /// Sets the palette shader for one series. The mode comes from scale type, palette type and
        /// reversal, then the steps, mode and depth range are written and committed. Any scale type
        /// other than Linear takes the logarithmic branch.
        /// </summary>
        private void NGD(Axes.AxisY axisY, ValueRangePalette palette)
        {
            PaletteShaderMode mode = PaletteShaderMode.LinearGradient;
            if (axisY.m_scaleType == AxisScaleType.Linear) {
                if (palette.m_type == PaletteType.Gradient)
                    mode = axisY.m_bReversed ? PaletteShaderMode.LinearGradientReversed : PaletteShaderMode.LinearGradient;
                else // Steps
                    mode = axisY.m_bReversed ? PaletteShaderMode.StepsReversed : PaletteShaderMode.Steps;
            }
            else
            { // Logarithmic
                if (palette.m_type == PaletteType.Gradient)
                    mode = axisY.m_bReversed ? PaletteShaderMode.LogarithmicGradientReversed : PaletteShaderMode.LogarithmicGradient;
                else // Steps
                    mode = axisY.m_bReversed ? PaletteShaderMode.StepsReversed : PaletteShaderMode.Steps;
            }

            // A palette with no steps writes nothing, and the effect keeps its earlier values.
            if (palette.HTB.Count < 1)
                return;

            JGD(axisY, palette, false);

            m_rd.CurrentEffectSetValue("gMode", (int)mode);

            // The depth range runs from the palette minimum to the last step's upper value, both
            // mapped by IPC onto the Y axis.
            m_rd.CurrentEffectSetValue("gPaletteDepthMin", axisY.IPC(palette.m_dMinValue));
            m_rd.CurrentEffectSetValue("gPaletteDepthMax", axisY.IPC(palette.HTB[palette.HTB.Count - 1].m_dMaxValue));

            m_rd.CurrentEffectCommitChanges();
        }

        /// <summary>
        /// Sent to the shader as an int through gMode, so each member's position (0 to 5) is the
        /// value the shader reads.
        /// </summary>
        enum PaletteShaderMode
        {
            LinearGradient,
            LinearGradientReversed,
            LogarithmicGradient,
            LogarithmicGradientReversed,
            Steps,
            StepsReversed
        };
    }
}
