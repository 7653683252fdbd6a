/*
 * Draws bar, high-low, persistent intensity-layer, error-bar and stock series for an XY chart
 * through the rendering device m_rd. PlotBarCharts splits bar series into high-low and other bars
 * and runs a plot-then-draw pair for each group. DrawPersistentLayer draws each persistent layer
 * bound to an axis, optionally through a palette-coloring pass into an intermediate texture and a
 * subpixel-offset pass. PlotErrorBars turns error points into line draw data kept in per-series
 * lists, which AppendErrorBars later merges or shifts and draws. ConvertStockSeriesDataToDrawData
 * builds or shifts cached stock draw data, and PlotStockSeries filters, clips and stencils each
 * stock series before DrawPlotDataData draws that cache.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.Views;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;

namespace Arction.Wpf.SemibindableCharting
{
    public sealed partial class LightningChartUltimate
    {
        #region Rendering


        /// <summary>
        /// Plot bar series
        /// </summary>
        internal void PlotBarCharts(List<PointLineSeriesBase> listBarSeries, Arction.Wpf.SemibindableCharting.Axes.AxisX axisX)
        {
            // Nothing is drawn unless a rendering device exists, RU is the OpenGL engine and an X
            // axis is given.
            if (m_rd == null || RU != RenderingEngine.OpenGL || axisX == null)
            {
                return;
            }


            // Split the input into high-low series and all other bars, keeping the input order in
            // each list, because the two kinds go through different plot and draw methods.
            List<HighLowSeriesBase> listHighLowBars = new List<HighLowSeriesBase>();
            List<PointLineSeriesBase> listNormalBars = new List<PointLineSeriesBase>();

            foreach (PointLineSeriesBase barSeries in listBarSeries)
            {
                if (barSeries is HighLowSeriesBase)
                {
                    listHighLowBars.Add((HighLowSeriesBase)barSeries);
                }
                else
                {
                    listNormalBars.Add(barSeries);
                }
            }

            if (listHighLowBars.Count > 0)
            {
                // For high-low bars, PlotHighLowSeries runs first and PlotHighLowBarSeries second.
                // Both get the axis's current minimum and maximum as the visible range.
                PlotHighLowSeries(listHighLowBars, 1,
                    axisX.m_dMinimum, 0,
                    axisX.m_dMinimum, axisX.m_dMaximum);

                PlotHighLowBarSeries(listHighLowBars, 0,
                    axisX, axisX.m_dMinimum, axisX.m_dMaximum, true, 1);
            }

            if (listNormalBars.Count > 0)
            {
                // The result of axisX.BRC(0) is only passed on, as the yAxesReversed argument of
                // PlotSeries.
                bool yAxesReversed = axisX.BRC(0);

                PlotSeries(listNormalBars, 1,
                    axisX.m_dMinimum, 0,
                    axisX.m_dMinimum, axisX.m_dMaximum,
                    yAxesReversed);


                // The normal bars follow the same order as the high-low bars: PlotSeries first,
                // then PlotBarSeries over the same axis range.
                PlotBarSeries(listNormalBars, 0,
                    axisX, axisX.m_dMinimum, axisX.m_dMaximum, true, 1, -1);
            }
        }
        /// <summary>
        /// Returns the largest palette step count among the intensity layers in CDC. Other layer
        /// types are skipped, and a layer with a null palette or step list counts as zero. Example:
        /// palettes with 3 and 7 steps give 7. An empty CDC gives 0. The only caller checks CDC for
        /// null first.
        /// </summary>
        private int MaxPaletteLength()
        {
            int max_colors = 0;
            foreach (PersistentSeriesRenderingLayerBase persistent_layer in m_viewXY.CDC)
            {
                if (persistent_layer is PersistentSeriesRenderingIntensityLayer)
                {
                    PersistentSeriesRenderingIntensityLayer intensity_layer = (PersistentSeriesRenderingIntensityLayer)persistent_layer;
                    int num = 0;
                    if (intensity_layer.m_palette != null && intensity_layer.m_palette.m_listSteps != null)
                    {
                        num = intensity_layer.m_palette.m_listSteps.Count;
                    }
                    if (num > max_colors)
                    {
                        max_colors = num;
                    }
                }
            }
            return max_colors;
        }
        private void DrawPersistentLayer(Arction.Wpf.SemibindableCharting.Axes.AxisX axisX)
        {
            if (m_viewXY.CDC != null)
            {
                // Computed once before the loop so every layer in this pass loads the palette
                // effect with the same segment count.
                int max_segments = MaxPaletteLength();
                foreach (PersistentSeriesRenderingLayerBase layer in m_viewXY.CDC)
                {
                    // Only layers whose MB is the axis being rendered are drawn here; layers on
                    // other X axes are left for their own axis pass.
                    if (layer.MB == axisX)
                    {
                        DrawPersistentLayer(layer, max_segments);
                    }
                }
            }
        }
        private void DrawPersistentLayer(PersistentSeriesRenderingLayerBase layer, int max_segments)
        {
            // Any exception in the drawing steps is caught and dropped, so the layer is then not
            // marked as presented at the end of the try block.
            try
            {
                bool reqAntiAlias = layer.m_bAntiAliasing;
                bool decdng = false;
                if (layer is PersistentSeriesRenderingIntensityLayer)
                {
                    PersistentSeriesRenderingIntensityLayer intensity_layer = (PersistentSeriesRenderingIntensityLayer)layer;
                    // The palette decode pass is used only when the layer asks for it and its KCC
                    // is zero or more. Other layer types never decode.
                    decdng = intensity_layer.m_bUseDecodeEffect && intensity_layer.KCC >= 0;
                }
                int w = layer.m_iWidth;
                int h = layer.m_iHeight;
                int tex = layer.RM;
                // When both decoding and antialiasing are on, the palette pass writes into the
                // layer's LCC texture instead of the current target. The subpixel pass then reads
                // LCC, so the two effects are chained.
                bool reqSubPixleOffset = decdng == true && reqAntiAlias;
                int old_target = -1;
                // The palette pass also needs a layer texture (tex not negative).
                if (decdng && tex >= 0)
                {
                    PersistentSeriesRenderingIntensityLayer intensity_layer = (PersistentSeriesRenderingIntensityLayer)layer;
                    if (reqSubPixleOffset)
                    {
                        //subpixelOffset on
                        old_target = m_rd.GetRenderTarget();
                        // LCC must match the KS by JS size. On a mismatch ExtensionsClass.CC is
                        // called with it, and the next check creates a new render target texture
                        // when LCC is -1 or disposed.
                        if (!m_rd.TextureSizeMatch(intensity_layer.LCC, KS, JS))
                        {
                            ExtensionsClass.CC(this, ref intensity_layer.LCC);
                        }
                        if (intensity_layer.LCC == -1 || m_rd.IsTextureDisposed(intensity_layer.LCC))
                        {
                            intensity_layer.LCC = m_rd.CreateRenderTargetTexture(KS, JS);
                        }
                        // LCC becomes render target 0 and is cleared to the layer's clear color,
                        // so nothing left from an earlier frame shows through.
                        m_rd.SetRenderTarget(0, ref intensity_layer.LCC, false);
                        m_rd.Clear(intensity_layer.m_clearColor, 0, 0);
                    }
                    // The palette effect is loaded with the largest palette length of all layers,
                    // computed by the caller.
                    m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.PaletteColoring, new int[] { max_segments }));
                    m_rd.CurrentEffectSetTechnique(Str.NDC("156045868"));
                    SetPaletteEffect(intensity_layer.m_palette, false);
                    //type colors
                    int type_colors = 1;
                    // Gradient palettes send 0 as the color-type effect value; every other palette
                    // type sends 1.
                    if (intensity_layer.m_palette.m_type == PaletteType.Gradient)
                    {
                        type_colors = 0;
                    }
                    m_rd.CurrentEffectSetValue(Str.NDC("491366935"), type_colors);

                    // The value range sent to the effect runs from the palette's m_dMinValue to
                    // the m_dMaxValue of the last KTB entry. An empty KTB makes that index -1 and
                    // throws, and the outer catch then skips the layer.
                    m_rd.CurrentEffectSetValue(Str.NDC("69155616"), (float)intensity_layer.m_palette.m_dMinValue);
                    m_rd.CurrentEffectSetValue(Str.NDC("123088102"), (float)intensity_layer.m_palette.KTB[intensity_layer.m_palette.KTB.Count - 1].m_dMaxValue);
                    m_rd.CurrentEffectCommitChanges();

                    m_rd.CurrentEffectBegin();
                    m_rd.CurrentEffectBeginPass(0);
                    // The drawn size is KS by JS, one pixel smaller in each direction when NV
                    // equals 9. For example, KS 800 draws 799 wide.
                    int max = NV == 9 ? 1 : 0;
                    w = KS - max;
                    h = JS - max;
                    // The raw layer texture is drawn through the palette effect, into LCC when the
                    // subpixel chain is on, or else straight into the current target.
                    m_rd.DrawTexture(tex, 0, 0, w, h);
                    m_rd.CurrentEffectEndPass();
                    m_rd.CurrentEffectEnd();

                    // The render target saved before the palette pass is restored here, so the
                    // subpixel pass draws to where the caller expects.
                    if (reqSubPixleOffset)
                    {
                        m_rd.SetRenderTarget(0, ref old_target, true);
                    }
                    // The saved target is used once only, so it is reset to -1 after the palette
                    // pass.
                    old_target = -1;
                }

                // With antialiasing, the following texture draw is wrapped in the subpixel-offset
                // effect. The effect gets the size of one pixel in texture units: for KS 800 the
                // first value is 1/800 = 0.00125.
                if (reqAntiAlias)
                {
                    m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.SubpixelOffset, null));
                    m_rd.CurrentEffectSetTechnique(Str.NDC("4240835341"));
                    m_rd.CurrentEffectSetValue(Str.NDC("309821215"), 1f / KS);
                    m_rd.CurrentEffectSetValue(Str.NDC("3304495114"), 1f / JS);
                    m_rd.CurrentEffectCommitChanges();

                    m_rd.CurrentEffectBegin();
                    m_rd.CurrentEffectBeginPass(0);
                }

                // The source is the raw layer texture, or the palette-colored LCC when the two
                // passes are chained.
                int subpixel_src = tex;
                if (reqSubPixleOffset)
                {
                    subpixel_src = ((PersistentSeriesRenderingIntensityLayer)layer).LCC;
                }

                // A second draw happens only for the chained case, which draws LCC, or when no
                // decoding is done, which draws the raw texture. Decoding without antialiasing
                // already drew its output in the palette pass.
                if (reqSubPixleOffset || !decdng)
                {
                    int max = NV == 9 ? 1 : 0;
                    w = KS - max;
                    h = JS - max;
                    m_rd.DrawTexture(subpixel_src, 0, 0, w, h);
                }

                if (reqAntiAlias)
                {
                    m_rd.CurrentEffectEndPass();
                    m_rd.CurrentEffectEnd();
                }

                // Reached only when every earlier step ran without throwing.
                layer.m_bTexturePresentedOnBackbufferAtLeastOnce = true;
            }
            catch
            {

            }
        }


        /// <summary>
        /// Clears ViewXY's TextureCache
        /// </summary>
        internal void ClearViewXYTextureCache()
        {
            // JPE is called on each persistent layer. Nothing happens when there is no view or no
            // layer collection.
            if (m_viewXY != null && m_viewXY.CDC != null)
            {
                foreach (PersistentSeriesRenderingLayerBase layer in m_viewXY.CDC)
                {
                    layer.JPE();
                }
            }
        }
        /// <summary>
        /// Rounds a coordinate to a whole pixel, half away from zero, after adding the residual
        /// kept in the series' MMB. The new residual is stored back, so rounding error carries
        /// forward instead of piling up. Example: 2.3 with MMB 0 gives 2 and stores 0.3. The next
        /// 2.3 becomes 2.6, gives 3 and stores -0.4. -2.6 gives -3 and stores 0.4.
        /// </summary>
        private float MakeErrorBarsInteger(PointLineSeriesBase point_series, float coord)
        {
            float ftest = coord + point_series.MMB;
            if (ftest >= 0)
            {
                coord = (int)(ftest + 0.5f);
            }
            else
            {
                coord = (int)(ftest - 0.5f);
            }
            point_series.MMB = ftest - coord;
            return coord;
        }
        /// <summary>
        /// Same carry-forward rounding as the PointLineSeriesBase overload, using the stock series'
        /// own MMB. ConvertStockSeriesDataToDrawData uses it to keep scroll shifts on whole pixels.
        /// </summary>
        private float MakeErrorBarsInteger(StockSeries stock_series, float coord)
        {
            float ftest = coord + stock_series.MMB;
            if (ftest >= 0)
            {
                coord = (int)(ftest + 0.5f);
            }
            else
            {
                coord = (int)(ftest - 0.5f);
            }
            stock_series.MMB = ftest - coord;
            return coord;
        }
        /// <summary>
        /// Builds error-bar line draw data for PointLineSeries and FreeformPointLineSeries only. X
        /// error lines go to WOB when dim is 0, otherwise to XOB. Y error lines go to YOB or ZOB.
        /// AppendErrorBars later merges and draws these lists. Nothing is added unless the points
        /// type is ErrorPoints and at least one error direction is shown.
        /// </summary>
        private void PlotErrorBars(PointLineSeriesBase series, double min_val, double max_val, int dim, double resolution, int x_start, int x_end)
        {
            if (series is PointLineSeries || series is FreeformPointLineSeries)
            {
                PointLineSeries ls = series as PointLineSeries;
                FreeformPointLineSeries ffs = series as FreeformPointLineSeries;
                bool ep = false;
                ErrorBarSettings ebs = null;
                List<object> drawList1 = null;
                List<object> drawList2 = null;
                if (ls != null)
                {
                    // Exactly one of ls and ffs is non-null here, and each branch reads the same
                    // settings from its own series type.
                    ep = ls.m_pointsType == PointsType.ErrorPoints;
                    ebs = ls.m_errorBarSettings;
                    drawList1 = dim == 0 ? ls.WOB : ls.XOB;
                    drawList2 = dim == 0 ? ls.YOB : ls.ZOB;
                }
                else if (ffs != null)
                {
                    ep = ffs.m_pointsType == PointsType.ErrorPoints;
                    ebs = ffs.m_errorBarSettings;
                    drawList1 = dim == 0 ? ffs.WOB : ffs.XOB;
                    drawList2 = dim == 0 ? ffs.YOB : ffs.ZOB;
                }
                if (ebs != null)
                {
                    if (ep)
                    {
                        if (ebs.m_bShowXError || ebs.m_bShowYError)
                        {
                            int endLength = ebs.m_iEndLength;
                            SeriesErrorPoint[] pts = null;

                            if (ls != null)
                            {
                                // XGC turns the series data into screen-space error points for the
                                // given value range, plot width KS, margins, dim and resolution. A
                                // null result counts as zero points.
                                pts = ls.XGC(min_val, max_val, KS, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, dim, resolution, x_end);
                            }
                            else
                            {
                                pts = ffs.XGC(min_val, max_val, KS, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, dim, resolution, x_end);
                            }

                            int count = 0;
                            if (pts != null)
                            {
                                count = pts.Length;
                            }

                            //Line drawdata
                            if (ebs.m_bShowXError && count > 0)
                            {
                                // Each error point takes six vertices, as three pairs: the
                                // horizontal error line, then a vertical cap at the minus end,
                                // then one at the plus end.
                                PointFloat[] pfs = new PointFloat[count * 6];
                                // The horizontal line is shortened by half the X thickness at both
                                // ends. With thickness 3, each end moves inward by 1.5 pixels from
                                // the cap position.
                                float mwidth = ebs.m_iXThickness / 2f;
                                for (int i = 0; i < count; i++)
                                {
                                    float xf = (float)pts[i].X;
                                    float yf = (float)pts[i].Y;
                                    //x error segment 
                                    pfs[i * 6].X = (float)(xf - pts[i].ErrorXMinus + mwidth);
                                    pfs[i * 6].Y = yf;
                                    pfs[i * 6 + 1].X = (float)(xf + pts[i].ErrorXPlus - mwidth);
                                    pfs[i * 6 + 1].Y = yf;
                                    //'|' start
                                    pfs[i * 6 + 2].X = (float)(xf - pts[i].ErrorXMinus);
                                    // endLength / 2 is integer division. For endLength 5 the cap
                                    // starts 2 pixels above the point and ends 5 pixels below that
                                    // start, so it is not exactly centred.
                                    pfs[i * 6 + 2].Y = yf - endLength / 2;
                                    pfs[i * 6 + 3].X = (float)(xf - pts[i].ErrorXMinus);
                                    pfs[i * 6 + 3].Y = pfs[i * 6 + 2].Y + endLength;
                                    //'|' end
                                    pfs[i * 6 + 4].X = (float)(xf + pts[i].ErrorXPlus);
                                    pfs[i * 6 + 4].Y = pfs[i * 6 + 2].Y;
                                    pfs[i * 6 + 5].X = (float)(xf + pts[i].ErrorXPlus);
                                    pfs[i * 6 + 5].Y = pfs[i * 6 + 3].Y;
                                }
                                Color color_x = ebs.m_colorX;
                                // A highlighted series marks HB and mixes the X color halfway
                                // toward UR when blinking (counting IS up), or halfway toward
                                // DefaultColors.K otherwise.
                                if (series.IsHighlighted())
                                {
                                    if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        series.HB = true;
                                        IS++;
                                        color_x = ExtensionsClass.CalculateGradient(ebs.m_colorX, UR, 50);
                                    }
                                    else
                                    {
                                        series.HB = true;
                                        color_x = ExtensionsClass.CalculateGradient(ebs.m_colorX, DefaultColors.K, 50);
                                    }
                                }
                                // The finished line data is appended to the X list rather than
                                // drawn now, and is drawn later by AppendErrorBars.
                                drawList1.Add(m_rd.MakeLineDrawData(pfs, true, ebs.m_iXThickness, LinePattern.None, 1, LineAntialias.None, color_x.ToArgb(), LineJointMitering.Default, false, false));
                            }
                            if (ebs.m_bShowYError && pts != null && 0 < count)
                            {
                                PointFloat[] pfs = new PointFloat[count * 6];

                                for (int i = 0; i < count; i++)
                                {
                                    float xf = (float)pts[i].X;
                                    float yf = (float)pts[i].Y;
                                    // The vertical line runs from y minus ErrorYPlus to y plus
                                    // ErrorYMinus, the reverse of the X case where the minus error
                                    // is subtracted.
                                    pfs[i * 6].X = xf;
                                    pfs[i * 6].Y = (float)(yf - pts[i].ErrorYPlus);
                                    pfs[i * 6 + 1].X = xf;
                                    pfs[i * 6 + 1].Y = (float)(yf + pts[i].ErrorYMinus);
                                    //'--' start
                                    pfs[i * 6 + 2].X = xf - endLength / 2;
                                    pfs[i * 6 + 2].Y = (float)(yf - pts[i].ErrorYPlus);
                                    pfs[i * 6 + 3].X = pfs[i * 6 + 2].X + endLength;
                                    pfs[i * 6 + 3].Y = (float)(yf - pts[i].ErrorYPlus);
                                    //'--' end
                                    pfs[i * 6 + 4].X = pfs[i * 6 + 2].X;
                                    pfs[i * 6 + 4].Y = (float)(yf + pts[i].ErrorYMinus);
                                    pfs[i * 6 + 5].X = pfs[i * 6 + 3].X;
                                    pfs[i * 6 + 5].Y = (float)(yf + pts[i].ErrorYMinus);
                                }
                                Color color_y = ebs.m_colorY;
                                // Same highlight mixing as the X color. This branch also clears HB
                                // when the series is not highlighted.
                                if (series.IsHighlighted())
                                {
                                    if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        series.HB = true;
                                        IS++;
                                        color_y = ExtensionsClass.CalculateGradient(color_y, UR, 50);
                                    }
                                    else
                                    {
                                        series.HB = true;
                                        color_y = ExtensionsClass.CalculateGradient(color_y, DefaultColors.K, 50);
                                    }
                                }
                                else
                                {
                                    series.HB = false;
                                }
                                drawList2.Add(m_rd.MakeLineDrawData(pfs, true, ebs.m_iYThickness, LinePattern.None, 1, LineAntialias.None, color_y.ToArgb(), LineJointMitering.Default, false, false));
                            }
                        }
                    }
                }
            }
        }
        private void AppendErrorBars(PointLineSeriesBase series, int dim, float offset, bool jumpoffset)
        {
            // When F or H is null, XDC is given the view before drawing.
            if (series.F == null || series.H == null)
            {
                //Axes are null. This means series are added into viewXY if their axes are on it.
                //We need axes set if rendering directly.
                series.XDC(m_viewXY);
            }
            // Without MB and NB the series cannot be placed, so nothing is drawn.
            if (series.MB == null || series.NB == null)
            {
                return;
            }
            // Error bars are drawn with antialiasing off. The earlier state is kept and turned
            // back on at the end when it was active.
            bool aaactive = m_rd.AntiAliasActive();
            m_rd.EnableAntiAlias(false);

            object newData = null;
            List<object> dataList1 = null;
            List<object> dataList2 = null;
            ErrorBarSettings ebs = null;
            // dim 0 selects the WOB and YOB lists, any other dim the XOB and ZOB lists, matching
            // where PlotErrorBars stored them.
            if (series is PointLineSeries)
            {
                PointLineSeries ps = series as PointLineSeries;
                dataList1 = dim == 0 ? ps.WOB : ps.XOB;
                dataList2 = dim == 0 ? ps.YOB : ps.ZOB;
                ebs = ps.m_errorBarSettings;
            }
            else if (series is FreeformPointLineSeries)
            {
                FreeformPointLineSeries ps = series as FreeformPointLineSeries;
                dataList1 = dim == 0 ? ps.WOB : ps.XOB;
                dataList2 = dim == 0 ? ps.YOB : ps.ZOB;
                ebs = ps.m_errorBarSettings;
            }
            if (ebs == null)
            {
                return;
            }
            if (ebs.m_bShowXError && dataList1 != null && 0 < dataList1.Count)
            {
                // On a scrolling X axis, a jump in dim 0 shifts the stored data sideways by
                // offset. Otherwise the stored entries are combined with that offset.
                // Non-scrolling axes combine without an offset.
                if (series.MB.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    if (jumpoffset && dim == 0)
                    {
                        newData = m_rd.ShiftDataX(dataList1, offset);
                    }
                    else
                    {
                        newData = m_rd.CombineDrawData(dataList1, offset, true);
                    }
                }
                else
                {
                    newData = m_rd.CombineDrawData(dataList1, false, true);
                }
                // The merged result is added back to the same list and drawn, so the list holds it
                // for the next merge or shift.
                if (newData != null)
                {
                    dataList1.Add(newData);
                    m_rd.DrawWithDrawData(newData);
                }
            }
            // The Y error list goes through the same choice between shift and combine as the X
            // list above.
            if (ebs.m_bShowYError && dataList2 != null && 0 < dataList2.Count)
            {
                if (series.MB.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    if (jumpoffset && dim == 0)
                    {
                        newData = m_rd.ShiftDataX(dataList2, offset);
                    }
                    else
                    {
                        newData = m_rd.CombineDrawData(dataList2, offset, true);
                    }
                }
                else
                {
                    newData = m_rd.CombineDrawData(dataList2, false, true);
                }
                if (newData != null)
                {
                    dataList2.Add(newData);
                    m_rd.DrawWithDrawData(newData);
                }
            }
            if (aaactive)
            {
                m_rd.EnableAntiAlias(true);
            }
        }

        /// <summary>
        /// Plot stock series
        /// </summary>
        private void PlotStockSeries(Arction.Wpf.SemibindableCharting.Axes.AxisX axisX, double min_value, double max_value, int dim, double resolution, int x_start, bool behind_lines)
        {

            // Nothing is drawn without a rendering device or with no stock series in the view.
            if (m_rd == null)
            {
                return;
            }

            int stock_series_count = m_viewXY.m_listStockStickSeries.Count;
            if (stock_series_count < 1)
            {
                return;
            }
            // Only series whose m_bBehindLineSeries equals behind_lines are handled in this call,
            // so the same method covers stock series drawn before and after line series.
            IList<StockSeries> drawList = new List<StockSeries>(stock_series_count);
            foreach (StockSeries series in m_viewXY.m_listStockStickSeries)
            {
                if (behind_lines == series.m_bBehindLineSeries)
                {
                    drawList.Add(series);
                }
            }
            //This must be called before drawing
            SheduleStockDelta(drawList, x_start, resolution, dim, axisX, min_value, max_value);


            RectangleF rect;
            // dim 0 clips to the axis's UK rectangle, any other dim to VK. The last statement
            // restores this rectangle after all series.
            if (dim == 0)
            {
                rect = axisX.UK;
            }
            else
            {
                rect = axisX.VK;
            }
            bool reversed = axisX.BRC(dim);

            // Without an axis layout, Y axes are treated as Layered, so stacking limits never
            // apply.
            YAxesLayout stacking_mode = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
            {
                stacking_mode = m_viewXY.m_axisLayout.m_YAxesLayout;
            }

            //Series
            foreach (StockSeries series in drawList)
            {
                if (series.MB == axisX)
                {
                    if (series.NB != null)
                    {
                        float top;
                        float height;
                        series.NB.GetGraphSegmentTopAndHeight(out top, out height);
                        RectangleF intersect_rect = rect;
                        if (dim == 0)
                        {
                            // For dim 0 on a reversed axis, the clip is narrowed to the chart
                            // segment at index WK, but only when WK is a valid index into ZK.A.
                            if (reversed == true && 0 <= axisX.WK && axisX.WK < axisX.ZK.A.Count)
                            {
                                ChartSegment chartSegment = axisX.ZK.A[axisX.WK];
                                RectangleF chartSegmentRect = (RectangleF)chartSegment.J;
                                chartSegmentRect.Intersect(intersect_rect);
                                intersect_rect = chartSegmentRect;
                            }
                        }
                        RectangleF old_rect = rect;
                        // With m_bLimitYToStackSegment under Stacked or Segmented layouts, the
                        // clip shrinks to the Y axis's segment band (top and height from NB). That
                        // band is also what old_rect restores after drawing.
                        if (series.m_bLimitYToStackSegment == true && (stacking_mode == YAxesLayout.Stacked || stacking_mode == YAxesLayout.Segmented))
                        {
                            old_rect = new RectangleF(intersect_rect.Left, top, intersect_rect.Width, height);
                            old_rect.Intersect(intersect_rect);
                            m_rd.SetClipRect(old_rect);
                            intersect_rect = old_rect;
                        }
                        else
                        {
                            m_rd.SetClipRect(intersect_rect);
                        }

                        // When BLB is set, the stencil is cleared, FZ is drawn into it, then a
                        // region from CalculateStencilClearing is removed. That draw data is
                        // disposed right away, and the stencil is disabled after this series is
                        // drawn.
                        if (series.BLB != null)
                        {
                            m_rd.ClearStencil(SU, 0);
                            m_rd.DrawDataAsStencil(FZ);
                            Object clearDataPtr = CalculateStencilClearing(series, min_value, max_value, top, height);
                            m_rd.ClearDataFromStencil(clearDataPtr);
                            Arction.RenderingEngine.DrawData.Dispose(clearDataPtr);
                        }
                        // Draws the series' cached draw data, using dim as the x_start selector
                        // for which cache to read.
                        DrawPlotDataData(dim, series, intersect_rect);
                        if (series.BLB != null)
                        {
                            m_rd.DisableStencil();
                        }
                        m_rd.SetClipRect(old_rect);
                        //Axis highlight drawing
                        DrawSeriesAxisHighlight(axisX.m_dMinimum, axisX.m_dMaximum, series, dim, x_start);
                    }
                }
            }
            //Make things back to "normal"
            m_rd.SetClipRect(rect);
        }
        /// <summary>
        /// Builds or updates a stock series' cached draw data for one of two cache sets. x_start 0
        /// uses YRB, ZRB, ASB and ESB at index RYD(), while x_start 1 uses BSB, CSB, DSB and FSB.
        /// Data is rebuilt when flagged or missing, and otherwise shifted sideways on scrolling
        /// axes. OLB keeps max_val between calls so the next call can measure the scroll.
        /// </summary>
        private void ConvertStockSeriesDataToDrawData(StockSeries series, double min_val, double max_val, int x_start, double resolution)
        {
            //Axes are null, This means series are added into viewXY, if their axes are on it.
            //This is needed for directly plotting series without viewXY.
            if (series.MB == null || series.NB == null)
            {
                series.XDC(m_viewXY);
            }
            // If the view could not supply MB and NB, the series is left unchanged.
            if (series.MB == null || series.NB == null)
            {
                return;
            }
            bool shifting = false;
            float x_shift = 0;
            Arction.Wpf.SemibindableCharting.Axes.AxisX axisX = series.MB;
            bool axisRev = axisX.BRC(x_start);
            bool invalidateXDirection = false;
            // For cache 0 on a reversed axis with WK zero or more, FPB[0] is set, forcing a
            // rebuild below.
            if (axisRev && x_start == 0)
            {
                invalidateXDirection = axisX.WK >= 0;
                if (invalidateXDirection)
                {
                    series.FPB[x_start] = true;
                }
            }
            bool invalidate = series.FPB[x_start];
            int index = series.RYD();
            if (x_start == 0)
            {
                // Cache 0 is rebuilt when ZRB and YRB are both empty, or when either's first entry
                // is null. With OSB set, it is also rebuilt when ASB is empty or starts with null;
                // both style branches test the same thing.
                if (series.ZRB[index].L.Count + series.YRB[index].L.Count < 1 || (0 < series.ZRB[index].L.Count && series.ZRB[index].L[0] == null) || (0 < series.YRB[index].L.Count && series.YRB[index].L[0] == null) || ((series.OSB == true && series.m_style == StockStyle.OptimizedCandleStick && (series.ASB[index].L.Count < 1 || series.ASB[index].L[0] == null)) || (series.OSB == true && series.m_style != StockStyle.OptimizedCandleStick && (series.ASB[index].L.Count < 1 || series.ASB[index].L[0] == null))))
                {
                    invalidate = true;
                }
            }
            else if (series.CSB.Count + series.BSB.Count < 1 || (series.OSB == true && series.m_style == StockStyle.OptimizedCandleStick && series.DSB.Count < 1))
            {
                invalidate = true;
            }
            double tempo_item_x_val = -1;
            bool invalidateScrolling = false;
            // When YK is set and the series has points, the last point's date is converted to an
            // axis value. A KSB below it forces a rebuild and replaces resolution with KSB.
            if (axisX.YK && series.SRB > 0)
            {
                tempo_item_x_val = axisX.DateTimeToAxisValue(series.m_aDataPoints[series.SRB - 1].Date);
                if (series.KSB < tempo_item_x_val)
                {
                    invalidateScrolling = true;
                    resolution = series.KSB;
                }
            }
            series.HB = series.IsHighlighted();
            if (invalidate == true || invalidateScrolling == true)
            {
                // A rebuild records the resolution in PSB and clears the FPB flag for this cache.
                series.PSB = resolution;
                series.FPB[x_start] = false;
                int dim = 0;
                // The start value is read before QGC and again after it, so the scroll shift is
                // the pixel distance between the values from before and after that call.
                double x_start_val = 0;
                if (x_start == 0)
                {
                    dim = 0;
                    x_start_val = series.KSB;
                }
                else if (x_start == 1)
                {
                    dim = 0;
                    x_start_val = series.LSB;
                }
                double clear_algorithm = 0;
                Arction.RenderingDefinitions.StockSeriesPointCoordinates[] data = series.QGC(min_val, max_val, KS, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, x_start, resolution, dim, clear_algorithm);
                double x_new_start_val = 0;
                if (x_start == 0)
                {
                    x_new_start_val = series.KSB;
                }
                else
                {
                    x_new_start_val = series.LSB;
                }
                if (axisX.YK == true && x_start_val != double.MinValue && axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    if (invalidateScrolling)
                    {
                        // For a rebuild forced by the date check, the shift is the pixel distance
                        // from the previous maximum OLB to the current max_val.
                        x_shift = axisX.DRC(series.OLB, false) - axisX.DRC(max_val, false);
                    }
                    else
                    {
                        x_shift = axisX.DRC(x_start_val, false) - axisX.DRC(x_new_start_val, false);
                    }
                }
                if (data != null)
                {
                    // Rebuilt coordinates reach the series through EAE only when QGC returned
                    // data.
                    series.EAE(x_start, ref data);
                }
            }
            //Shifting
            else if (axisX.YK == true)
            {
                if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    //+ 0.5 is because of center alignment of pixels. Without it we will be always on left side of pixel and if new point is being added it changes shifting all coordinates while shifting they must be just moved.
                    x_shift = axisX.DRC(series.OLB, false) - axisX.DRC(max_val, false);
                    // Without a rebuild, the shift from OLB to max_val is rounded to whole pixels
                    // with MMB carrying the remainder, so repeated small scrolls add up correctly.
                    x_shift = MakeErrorBarsInteger(series, x_shift);
                }
                shifting = true;
            }
            object newData = null;
            object newData2 = null;
            object newData3 = null;
            StockSeriesPointCoordinates[] newData4 = null;
            if (x_start == 0)
            {
                if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    // When only shifting, the cached draw data is moved by ShiftDataX. The first
                    // ESB coordinate array is taken out, ESB is emptied, and KAE moves the array
                    // by the shift.
                    if (shifting)
                    {
                        newData = m_rd.ShiftDataX(series.YRB[index].L, x_shift);
                        newData2 = m_rd.ShiftDataX(series.ZRB[index].L, x_shift);
                        newData3 = m_rd.ShiftDataX(series.ASB[index].L, x_shift);
                        newData4 = series.ESB[index][0];
                        series.ESB[index].Clear();
                        series.KAE(ref newData4, x_shift);
                    }
                    else
                    {
                        // When the previous maximum lies beyond the new max_val, the shift is set
                        // to zero for this merge.
                        if (series.OLB > max_val)
                        {
                            x_shift = 0;
                        }
                        newData = m_rd.CombineDrawData(series.YRB[index].L, x_shift, true);
                        newData2 = m_rd.CombineDrawData(series.ZRB[index].L, x_shift, true);
                        newData3 = m_rd.CombineDrawData(series.ASB[index].L, x_shift, true);
                        newData4 = series.LAE(series.ESB[index], x_shift);
                    }
                    // JAE receives the same shift on every scrolling path for both caches.
                    series.JAE(x_shift);
                }
                else
                {
                    newData = m_rd.CombineDrawData(series.YRB[index].L, false, true);
                    newData2 = m_rd.CombineDrawData(series.ZRB[index].L, false, true);
                    newData3 = m_rd.CombineDrawData(series.ASB[index].L, false, true);
                    newData4 = series.LAE(series.ESB[index], x_shift);
                }
                // Each non-null result is appended to its cache, through H for the L-backed
                // collections or Add for the plain lists.
                if (newData != null)
                {
                    series.YRB[index].H(newData);
                }
                if (newData2 != null)
                {
                    series.ZRB[index].H(newData2);
                }
                if (newData3 != null)
                {
                    series.ASB[index].H(newData3);
                }
                if (newData4 != null)
                {
                    series.ESB[index].Add(newData4);
                }
            }
            else
            {
                // Cache 1 has no shift-only path: it is always merged, with x_shift on scrolling
                // axes and without it otherwise.
                if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    newData = m_rd.CombineDrawData(series.BSB, x_shift, true);
                    newData2 = m_rd.CombineDrawData(series.CSB, x_shift, true);
                    newData3 = m_rd.CombineDrawData(series.DSB, x_shift, true);
                    series.JAE(x_shift);
                    newData4 = series.LAE(series.FSB, x_shift);
                }
                else
                {
                    newData = m_rd.CombineDrawData(series.BSB, false, true);
                    newData2 = m_rd.CombineDrawData(series.CSB, false, true);
                    newData3 = m_rd.CombineDrawData(series.DSB, false, true);
                    newData4 = series.LAE(series.FSB, x_shift);
                }
                if (newData != null)
                {
                    series.BSB.Add(newData);
                }
                if (newData2 != null)
                {
                    series.CSB.Add(newData2);
                }
                if (newData3 != null)
                {
                    series.DSB.Add(newData3);
                }
                if (newData4 != null)
                {
                    series.FSB.Add(newData4);
                }
            }
            // Stored so the next call measures its scroll shift from this maximum.
            series.OLB = max_val;
        }
        /// <summary>
        /// Draws cached stock data inside rect. It first draws the first YRB and ZRB entries
        /// (x_start 0) or the first BSB and CSB entries (x_start 1), then the candle bodies.
        /// </summary>
        private void DrawPlotDataData(int x_start, StockSeries series, RectangleF rect)
        {
            m_rd.SetClipRect(rect);
            int index = series.RYD();
            if (x_start == 0)
            {
                if (0 < series.YRB.Count && 0 < series.YRB[index].L.Count)
                {
                    m_rd.DrawWithDrawData(series.YRB[index].L[0]);
                }
                if (0 < series.ZRB.Count && 0 < series.ZRB[index].L.Count)
                {
                    m_rd.DrawWithDrawData(series.ZRB[index].L[0]);
                }
            }
            else
            {
                if (0 < series.BSB.Count)
                {
                    m_rd.DrawWithDrawData(series.BSB[0]);
                }
                if (0 < series.CSB.Count)
                {
                    m_rd.DrawWithDrawData(series.CSB[0]);
                }
            }
            if (series.OSB == true)
            {
                // RenderingCandleStick draws every point's Range through AppendAxisHighlight. The
                // up or down fill is recolored with GSB/HSB or ISB/JSB just for that call and
                // restored afterwards, so the series' own Fill objects keep their colors.
                if (series.m_style == StockStyle.RenderingCandleStick)
                {
                    Arction.RenderingDefinitions.StockSeriesPointCoordinates[] dataPoints = null;
                    if (x_start == 0 && 0 < series.ESB.Count && 0 < series.ESB[index].Count)
                    {
                        dataPoints = series.ESB[index][0];
                    }
                    else if (x_start == 1 && 0 < series.FSB.Count)
                    {
                        dataPoints = series.FSB[0];
                    }
                    // With no coordinate array for the chosen cache, nothing more is drawn.
                    if (dataPoints == null)
                    {
                        return;
                    }
                    for (int i = 0, count = dataPoints.Length; i < count; i++)
                    {
                        Arction.RenderingDefinitions.StockSeriesPointCoordinates pp = dataPoints[i];
                        PointFloat center = new PointFloat(0.5f, 0.5f);
                        Fill bar_fill = pp.CloseAboveOpen ? series.m_fillUp : series.m_fillDown;
                        Color _bar_color = bar_fill.m_color;
                        Color _bar_grad_color = bar_fill.m_colorGradient;
                        bar_fill.m_color = pp.CloseAboveOpen ? series.GSB : series.ISB;
                        bar_fill.m_colorGradient = pp.CloseAboveOpen ? series.HSB : series.JSB;
                        AppendAxisHighlight(pp.Range, center, bar_fill, true, rect, 0, series.m_border.Style, series.m_border.m_fWidth, series.m_border.m_color1, series.m_border.m_color2, series.BLB != null);
                        bar_fill.m_color = _bar_color;
                        bar_fill.m_colorGradient = _bar_grad_color;
                    }
                }
                else if (series.m_style == StockStyle.OptimizedCandleStick)
                {
                    // OptimizedCandleStick draws its first merged body entry, ASB for cache 0 or
                    // DSB for cache 1, in one call.
                    if (x_start == 0)
                    {
                        if (0 < series.ASB.Count && 0 < series.ASB[index].L.Count)
                        {
                            m_rd.DrawWithDrawData(series.ASB[index].L[0]);
                        }
                    }
                    else if (0 < series.DSB.Count)
                    {
                        m_rd.DrawWithDrawData(series.DSB[0]);
                    }
                }
            }
            else
            {
                // Without OSB, each body is drawn separately with its own width and colors taken
                // from the QSB, TSB, USB, VSB and WSB arrays at the same index. Those arrays must
                // be at least as long as the coordinate array.
                Arction.RenderingDefinitions.StockSeriesPointCoordinates[] dataPoints = null;
                if (x_start == 0 && 0 < series.ESB.Count && 0 < series.ESB[index].Count)
                {
                    dataPoints = series.ESB[index][0];
                }
                else if (x_start == 1 && 0 < series.FSB.Count)
                {
                    dataPoints = series.FSB[0];
                }
                if (dataPoints == null)
                {
                    return;
                }
                for (int i = 0, count = dataPoints.Length; i < count; i++)
                {
                    Arction.RenderingDefinitions.StockSeriesPointCoordinates pp = dataPoints[i];
                    PointFloat center = new PointFloat(0.5f, 0.5f);
                    Fill bar_fill = pp.CloseAboveOpen ? series.m_fillUp : series.m_fillDown;
                    Color _bar_color = bar_fill.m_color;
                    Color _bar_grad_color = bar_fill.m_colorGradient;
                    RectangleF drawRect = dataPoints[i].Range;
                    // The body is narrowed to QSB[i] and kept centred on the Range. Example: X
                    // 100, width 10 and QSB 4 give X = 100 + 5 - 2 = 103, width 4.
                    drawRect.X = drawRect.X + drawRect.Width / 2.0f - series.QSB[i] / 2.0f;
                    drawRect.Width = (float)series.QSB[i];
                    if (pp.CloseAboveOpen)
                    {
                        bar_fill.m_color = Color.FromArgb(series.TSB[i]);
                        bar_fill.m_colorGradient = Color.FromArgb(series.USB[i]);
                    }
                    else
                    {
                        bar_fill.m_color = Color.FromArgb(series.VSB[i]);
                        bar_fill.m_colorGradient = Color.FromArgb(series.WSB[i]);
                    }
                    // Highlight mixes both fill colors halfway toward UR when blinking (counting
                    // IS up), or toward DefaultColors.K otherwise. HB is updated for every body.
                    if (series.IsHighlighted())
                    {
                        if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                            series.HB = true;
                            IS++;
                            bar_fill.m_color = ExtensionsClass.CalculateGradient(bar_fill.m_color, UR, 50);
                            bar_fill.m_colorGradient = ExtensionsClass.CalculateGradient(bar_fill.m_colorGradient, UR, 50);
                        }
                        else
                        {
                            series.HB = true;
                            bar_fill.m_color = ExtensionsClass.CalculateGradient(bar_fill.m_color, DefaultColors.K, 50);
                            bar_fill.m_colorGradient = ExtensionsClass.CalculateGradient(bar_fill.m_colorGradient, DefaultColors.K, 50);
                        }
                    }
                    else
                    {
                        series.HB = false;
                    }
                    // The fill's original colors are restored right after this call, so per-point
                    // colors never remain on the series' m_fillUp or m_fillDown.
                    AppendAxisHighlight(drawRect, center, bar_fill, true, rect, 0, series.m_border.Style, series.m_border.m_fWidth, series.m_border.m_color1, series.m_border.m_color2, series.BLB != null);
                    bar_fill.m_color = _bar_color;
                    bar_fill.m_colorGradient = _bar_grad_color;
                }
            }
        }
        #endregion

    }
}
