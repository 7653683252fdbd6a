/*
 * Draws the point-line series of an X axis into the chart's render device, optionally through an
 * offscreen texture that is then run through an FXAA effect. For each series, drawing chooses a
 * clip rectangle from the graph area, the Y segment and the X segment. It can also bind a
 * value-range palette effect that shades lines by Y value. Helpers fill that effect's per-step
 * values and shading mode from the palette and the Y axis. Three update helpers run a per-series
 * update in parallel when there is more than one series.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Axes;
using A;
using System.Drawing;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.Licensing;
using Arction.WinForms.Charting.Views;
using System.Threading.Tasks;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate : UserControl, IChartNode, IDisposable
    {
        /// <summary>
        /// Shading modes of the value range palette effect.
        /// </summary>
        private enum PaletteShadingMode
        {
            /// <summary>
            /// The numeric values are passed to the effect as ints by SetPaletteToEffect, so each
            /// member's number carries meaning and must not be renumbered.
            /// </summary>
            LinearGradient = 0,
            LinearGradientReversed = 1,
            LogarithmicGradient = 2,
            LogarithmicGradientReversed = 3,
            Uniform = 4,
            UniformReversed = 5
        }

        /// <summary>
        /// Only area values 0 and 1 are accepted; area 0 uses the axis rectangle MYB and area 1
        /// uses NYB, the same pairing as in DrawPointLineSeries.
        /// </summary>
        private void RenderPointLineSeriesOfAxis(AxisX axisX, double minimum, double maximum, int area, double reserved, int layer)
        {
            // Nothing can be drawn without a render device, so the method exits silently.
            if (this.m_rd == null)
                return;

            if (area < 0 || area > 1)
                return;

            IList<PointLineSeriesBase> seriesOfAxis = this.m_viewXY.GetLineSeriesOfAxisX(axisX);
            if (seriesOfAxis.Count < 1)
                return;

            List<PointLineSeriesBase> seriesToDraw = new List<PointLineSeriesBase>();
            foreach (PointLineSeriesBase series in seriesOfAxis)
            {
                // Because && binds tighter than ||, a series is drawn when it is visible and JHC()
                // is true, or whenever KXC accepts it, even if it is hidden.
                if (series.m_bVisible && series.JHC() || this.KXC(series))
                    seriesToDraw.Add(series);

                // YEC runs for every series of the axis, including ones that will not be drawn.
                if (series != null)
                    series.YEC(this.m_viewXY);
            }

            if (seriesToDraw.Count < 1)
                return;

            // FXAA is used when it is forced on, or when it is set to fall back and the device
            // reports no hardware anti-aliasing.
            bool bApplyEFXAA = this.m_renderOptions.m_renderOptionsViewXY.m_enhancedAA == EnhancedAntiAliasing.On ||
                (this.m_renderOptions.m_renderOptionsViewXY.m_enhancedAA == EnhancedAntiAliasing.IfNotSupportedByHardware && !this.m_rd.IsAntiAliasSupported());

            if (!bApplyEFXAA)
            {
                this.DrawPointLineSeries(seriesToDraw, area, axisX, minimum, maximum, false, layer);
            }
            else
            {
                // The offscreen texture is sized to au by at, which are truncated to ints for the
                // texture calls.
                float w = this.au;
                float h = this.at;

                //Save rendertarget
                int prevRT = this.m_rd.GetRenderTarget();

                // The texture in QD is reused across frames; when its size no longer matches, it
                // is released through BC and recreated below.
                if (0 <= this.QD)
                {
                    if (!this.m_rd.TextureSizeMatch(this.QD, (int)w, (int)h))
                    {
                        ExtensionsClass.BC(this, ref this.QD);
                    }
                }
                // A negative QD marks that no texture exists yet, or that the old one was just
                // released.
                if (this.QD < 0)
                    this.QD = this.m_rd.CreateRenderTargetTexture((int)w, (int)h);

                this.m_rd.SetRenderTarget(0, ref this.QD, false);

                // The offscreen target is cleared to the graph fill color with zero alpha, or to
                // white when there is no fill, so the uncovered pixels of the series texture stay
                // neutral when composited.
                if (this.m_viewXY.m_fillGraph != null)
                {
                    var bc = global::System.Drawing.Color.FromArgb(0, this.m_viewXY.m_fillGraph.m_color);
                    this.m_rd.Clear(bc, 0, 0);
                }
                else
                {
                    this.m_rd.Clear(global::System.Drawing.Color.White, 0, 0);
                }

                this.DrawPointLineSeries(seriesToDraw, area, axisX, minimum, maximum, false, layer);

                // The old clip is kept so it can be restored on both exit paths below.
                var clipOld = this.m_rd.GetClipRect();
                if (area == 1)
                    this.m_rd.SetClipRect(axisX.NYB);
                else
                    this.m_rd.SetClipRect(axisX.MYB);

                var effect = this.m_rd.LoadEffect(Arction.RenderingDefinitions.EffectFlags.FXAA, null);
                this.m_rd.CurrentEffectSet(effect);
                // If the FXAA effect cannot be loaded, the rendered texture is still copied to the
                // previous target without filtering, so the series stay visible.
                if (!this.m_rd.CurrentEffectLoaded())
                {
                    this.m_rd.SetRenderTarget(0, ref prevRT, true);
                    // When VF equals 9, the texture is drawn one pixel narrower and shorter than
                    // in the other case; the same rule is used in the FXAA pass below.
                    if (this.VF == 9)
                        this.m_rd.DrawTexture(this.QD, 0, 0, (int)w - 1, (int)h - 1);
                    else
                        this.m_rd.DrawTexture(this.QD, 0, 0, (int)w, (int)h);
                    this.m_rd.SetClipRect(clipOld);
                    this.m_rd.EnableAntiAlias(false);
                    return;
                }
                // The previous render target must be restored before the effect pass, because that
                // pass samples QD as its source texture.
                this.m_rd.SetRenderTarget(0, ref prevRT, true);

                this.m_rd.CurrentEffectSetTechnique("FXAARenderTechnique");

                this.m_rd.CurrentEffectBegin();

                // Texel sizes use w-1 and h-1; for example, w = 801 gives 1/800 = 0.00125.
                this.m_rd.CurrentEffectSetValue("texelWidthXAAVar", 1 / (float)(w - 1));
                this.m_rd.CurrentEffectSetValue("texelHeightYAAVar", 1 / (float)(h - 1));

                this.m_rd.CurrentEffectCommitChanges();

                this.m_rd.CurrentEffectBeginPass(0);

                if (this.VF == 9)
                    this.m_rd.DrawTexture(this.QD, 0, 0, (int)w - 1, (int)h - 1);
                else
                    this.m_rd.DrawTexture(this.QD, 0, 0, (int)w, (int)h);

                this.m_rd.CurrentEffectEndPass();
                this.m_rd.CurrentEffectEnd();
                this.m_rd.SetClipRect(clipOld);
            }

            // Anti-aliasing is switched off on both exit paths that draw, leaving the device in a
            // known state for later drawing.
            this.m_rd.EnableAntiAlias(false);
        }

        /// <summary>
        /// The effect must already be current; this only sets its variables. NQ is the palette's
        /// cached step list, rebuilt by RFD whenever its count differs from m_listSteps (null
        /// counts as 0).
        /// </summary>
        private void SetPaletteStepsToEffect(AxisY axisY, ValueRangePalette palette, bool halfTransparent)
        {
            if (palette.NQ.Count != (palette.m_listSteps != null ? palette.m_listSteps.Count : 0))
                palette.RFD();

            int stepCount = palette.NQ.Count;
            for (int i = 0; i < stepCount; i++)
            {
                string index = i.ToString();
                // Step limits go through the Y axis' XMD conversion, so the effect compares them
                // with converted values rather than raw data values.
                float maxValue = axisY.XMD(palette.NQ[i].m_dMaxValue);
                // Each step's variable name is built from a fixed prefix, the step index and a
                // fixed suffix, so step i fills the i-th slot of the effect's array.
                string valueName = global::A.HM.C(23556) + index + global::A.HM.C(1965);
                this.m_rd.CurrentEffectSetValue(valueName, maxValue);

                global::System.Drawing.Color color = palette.NQ[i].m_color;
                // Alpha is halved with integer division, for example 255 becomes 127.
                if (halfTransparent)
                    color = global::System.Drawing.Color.FromArgb(color.A / 2, color.R, color.G, color.B);

                SharpDX.Color4 color4 = ExtensionsClass.ToColor4(color);
                this.m_rd.CurrentEffectSetValue(global::A.HM.C(23611) + index + global::A.HM.C(1965), color4);
            }
            // The step count is set after all steps, telling the effect how many slots are valid.
            this.m_rd.CurrentEffectSetValue(global::A.HM.C(23493), stepCount);
        }

        /// <summary>
        /// With two or more series, SXC runs concurrently for each one in no fixed order under the
        /// options in NE.I, so per-series work must not depend on another series' result. A single
        /// series is updated on the calling thread.
        /// </summary>
        private void UpdateLineSeriesData(List<PointLineSeriesBase> seriesList, int area, double offset, int segmentIndex, double minimum, double maximum, bool forceUpdate)
        {
            int count = seriesList.Count;
            if (count == 0)
                return;

            if (1 < count)
            {
                Parallel.For(0, count, global::A.NE.I, index =>
                    this.SXC(seriesList[index], segmentIndex, minimum, maximum, offset, area, forceUpdate));
                return;
            }

            for (int i = 0; i < count; i++)
                this.SXC(seriesList[i], segmentIndex, minimum, maximum, offset, area, forceUpdate);
        }

        /// <summary>
        /// Same pattern as UpdateLineSeriesData, with VXC applied to each high-low series.
        /// </summary>
        private void UpdateHighLowSeriesData(IList<HighLowSeriesBase> seriesList, int area, double offset, int segmentIndex, double minimum, double maximum)
        {
            int count = seriesList.Count;
            if (count == 0)
                return;

            if (1 < count)
            {
                Parallel.For(0, count, global::A.NE.I, index =>
                    this.VXC(seriesList[index], segmentIndex, minimum, maximum, offset, area));
                return;
            }

            for (int i = 0; i < count; i++)
                this.VXC(seriesList[i], segmentIndex, minimum, maximum, offset, area);
        }

        /// <summary>
        /// Same pattern again, with TXC applied to each stock series and given the X axis.
        /// </summary>
        private void UpdateStockSeriesData(IList<StockSeries> seriesList, int area, double offset, int segmentIndex, AxisX axisX, double minimum, double maximum)
        {
            int count = seriesList.Count;
            if (count == 0)
                return;

            if (1 < count)
            {
                Parallel.For(0, count, global::A.NE.I, index =>
                    this.TXC(seriesList[index], segmentIndex, axisX, minimum, maximum, offset, area));
                return;
            }

            for (int i = 0; i < count; i++)
                this.TXC(seriesList[i], segmentIndex, axisX, minimum, maximum, offset, area);
        }

        /// <summary>
        /// A first pass gathers palette needs so one palette effect can be loaded, sized for the
        /// largest step count. A second pass sets a clip and draws each series in this order:
        /// optional stencil, error bars, line, points, then XYC. The reserved parameter is not
        /// read.
        /// </summary>
        private void DrawPointLineSeries(List<PointLineSeriesBase> seriesList, int area, AxisX axisX, double minimum, double maximum, bool drawHidden, int layer, int reserved = -1)
        {
            global::System.Drawing.RectangleF areaRect;
            if (area == 0)
                areaRect = axisX.MYB;
            else
                areaRect = axisX.NYB;

            int maxStepCount = 0;
            bool usePalette = false;
            foreach (PointLineSeriesBase series in seriesList)
            {
                // Each palette's cached step list is rebuilt when it is missing or its count
                // differs from m_listSteps, so the maximum found below matches the current steps.
                int stepCount = series.m_palette.m_listSteps != null ? series.m_palette.m_listSteps.Count : 0;
                if (series.m_palette.NQ == null || stepCount != series.m_palette.NQ.Count)
                    series.m_palette.RFD();

                if (maxStepCount < series.m_palette.NQ.Count)
                    maxStepCount = series.m_palette.NQ.Count;

                // The effect is loaded if any series uses a palette with at least one step.
                usePalette |= series.m_bUsePalette && series.m_palette != null && stepCount > 0;
            }

            if (usePalette)
            {
                this.m_rd.CurrentEffectSet(this.m_rd.LoadEffect(Arction.RenderingDefinitions.EffectFlags.ValueRangePalette, new int[] { maxStepCount }));
                // If the palette effect fails to load, no series is drawn at all.
                if (!this.m_rd.CurrentEffectLoaded())
                    return;
                this.m_rd.CurrentEffectSetTechnique(global::A.HM.C(23464));
            }

            YAxesLayout yAxesLayout = YAxesLayout.Layered;
            if (this.m_viewXY.m_axisLayout != null)
                yAxesLayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;

            // This flips the current anti-alias state; each series then sets its own state from
            // its line style before drawing.
            this.m_rd.EnableAntiAlias(!this.m_rd.AntiAliasActive());

            foreach (PointLineSeriesBase series in seriesList)
            {
                if (!(series.m_bVisible || drawHidden))
                    continue;

                // Series with a negative X or Y axis index are skipped, not treated as errors.
                if (series.m_iAssignXAxisIndex < 0 || series.m_iAssignYAxisIndex < 0)
                    continue;

                if (!series.PAE(this.m_viewXY))
                    series.YEC(this.m_viewXY);

                // An axis assignment that RND or SND rejects throws ChartException instead of
                // being skipped.
                if (!this.m_viewXY.RND(series))
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(25393), false);

                if (!this.m_viewXY.SND(series))
                    throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(25525), false);

                // EP is used when set; otherwise the Y axis is found by index, and an index past
                // the end of the list skips the series.
                AxisY axisY = series.EP;
                if (axisY == null)
                {
                    int yAxisCount = this.m_viewXY.m_listYAxes != null ? this.m_viewXY.m_listYAxes.Count : 0;
                    if (series.m_iAssignYAxisIndex >= yAxisCount)
                        continue;
                    axisY = this.m_viewXY.m_listYAxes[series.m_iAssignYAxisIndex];
                }

                if (series.DP == null || series.JIB)
                    continue;

                // usePalette is recomputed per series, so the effect is begun only for series that
                // have their own palette with steps.
                usePalette = series.m_bUsePalette && series.m_palette != null &&
                    (series.m_palette.m_listSteps != null ? series.m_palette.m_listSteps.Count : 0) > 0;
                if (usePalette)
                {
                    this.SetPaletteToEffect(axisY, series.m_palette);
                    this.m_rd.CurrentEffectBegin();
                }

                this.m_rd.EnableAntiAlias(series.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);

                global::System.Drawing.RectangleF clipRect = areaRect;
                float segmentTop, segmentHeight;
                axisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

                // In stacked or segmented layouts, a series can be limited to its Y axis' vertical
                // band, keeping the horizontal span of the graph (AU) or of the current X segment.
                if (series.m_bLimitYToStackSegment &&
                    (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
                {
                    global::System.Drawing.RectangleF segmentRect;
                    // Behind-series borders take the outlined X segment's extent, when that segment is in the list.
                    if (!this.m_viewXY.Border.m_RenderBehindSeries || !(0 <= axisX.OYB && axisX.OYB < axisX.RYB.A.Count))
                    {
                        segmentRect = new global::System.Drawing.RectangleF(this.m_viewXY.AU.Left, segmentTop, this.m_viewXY.AU.Width, segmentHeight);
                    }
                    else
                    {
                        var ySegment = axisX.RYB.A[axisX.OYB];
                        segmentRect = new global::System.Drawing.RectangleF(ySegment.J.X, segmentTop, ySegment.J.Width, segmentHeight);
                    }
                    segmentRect.Intersect(areaRect);
                    clipRect = segmentRect;
                }

                // In area 0, the clip is also cut to the current X segment OYB. For a continuous
                // series, that segment is widened by its scale-break gap: X = 100, width 200, gap
                // 10 gives width 210, and on a reversed axis X = 90, so 90 to 300 is covered.
                if (area == 0)
                {
                    int xSegmentCount = axisX.RYB.A.Count;
                    if (0 <= axisX.OYB && axisX.OYB < xSegmentCount)
                    {
                        var xSegment = axisX.RYB.A[axisX.OYB];
                        global::System.Drawing.RectangleF xSegmentRect = xSegment.J;
                        if (series.m_bContinuousOverScaleBreak && 0 <= xSegment.I)
                        {
                            float gap = axisX.DZB[xSegment.I].m_fGap;
                            xSegmentRect.Width += gap;
                            if (axisX.m_bReversed)
                                xSegmentRect.X -= gap;
                        }
                        xSegmentRect.Intersect(clipRect);
                        clipRect = xSegmentRect;
                    }
                }

                // A clip with no width skips the series, but an effect already begun for it must
                // be ended first.
                if (clipRect.Width <= 0f)
                {
                    if (usePalette)
                        this.m_rd.CurrentEffectEnd();
                    continue;
                }

                this.m_rd.SetClipRect(clipRect);

                // When XJB is set, the stencil is refilled from VL and then the data built by XUC
                // is cleared from it. That data is released at once, and the stencil stays on
                // until this series is finished.
                if (series.XJB != null)
                {
                    this.m_rd.ClearStencil(this.AF, 0);
                    this.m_rd.DrawDataAsStencil(this.VL);
                    object stencilData = this.XUC(series, minimum, maximum, segmentTop, segmentHeight);
                    this.m_rd.ClearDataFromStencil(stencilData);
                    DrawData.DisposeAndNull(ref stencilData);
                }

                // Error bars are shown when X or Y errors are enabled, for PointLineSeries and
                // FreeformPointLineSeries alike.
                bool showErrorBars = false;
                PointLineSeries pointLineSeries = series as PointLineSeries;
                if (pointLineSeries != null)
                {
                    showErrorBars = pointLineSeries.m_errorBarSettings.m_bShowXError || pointLineSeries.m_errorBarSettings.m_bShowYError;
                }
                else
                {
                    FreeformPointLineSeries freeformSeries = series as FreeformPointLineSeries;
                    if (freeformSeries != null)
                        showErrorBars = freeformSeries.m_errorBarSettings.m_bShowXError || freeformSeries.m_errorBarSettings.m_bShowYError;
                }

                if (usePalette)
                    this.m_rd.CurrentEffectBeginPass(0);

                // Error bars are drawn inside the palette pass and before the line, so the line is
                // drawn over them.
                if (showErrorBars)
                    this.HYC(series, area, 0f, false);

                // KHC picks which KIB and OIB entry holds the current data for area 0.
                int dataIndex = series.KHC();

                if ((series.m_bVisible || drawHidden) && series.m_bLineVisible)
                {
                    if (area == 0)
                    {
                        // Scrolling mode draws the stored line data directly; other modes use the
                        // vertex buffer ZIB together with JGB when it exists.
                        if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
                        {
                            if (series.KIB[dataIndex].L.Count > 0)
                                this.m_rd.DrawWithDrawData(series.KIB[dataIndex].L[0]);
                        }
                        else
                        {
                            object lineData = null;
                            if (series.KIB[dataIndex].L.Count > 0)
                                lineData = series.KIB[dataIndex].L[0];

                            if (lineData != null)
                            {
                                if (series.ZIB != null)
                                    this.m_rd.DrawWithVertexBufferData(series.ZIB, lineData, series.JGB);
                                else
                                    this.m_rd.DrawWithDrawData(lineData);
                            }
                        }
                    }
                    else if (series.LIB.Count > 0)
                    {
                        this.m_rd.DrawWithDrawData(series.LIB[0]);
                    }
                }

                // The palette pass ends before the points are drawn, so points are not shaded by
                // the palette.
                if (usePalette)
                {
                    this.m_rd.CurrentEffectEndPass();
                    this.m_rd.CurrentEffectEnd();
                }

                if ((series.m_bVisible || drawHidden) && series.m_bPointsVisible)
                {
                    // A non-negative XIB is a texture holding pre-drawn points; it is placed at
                    // the intersection of the area rectangle and AU.
                    if (0 <= series.XIB)
                    {
                        global::System.Drawing.Rectangle pointsRect;
                        if (area == 0)
                            pointsRect = global::System.Drawing.Rectangle.Intersect(axisX.MYB, this.m_viewXY.AU);
                        else
                            pointsRect = global::System.Drawing.Rectangle.Intersect(axisX.NYB, this.m_viewXY.AU);

                        // The texture's origin is stored in YIB, and PE records whether the
                        // texture is still alive.
                        series.YIB = new PointFloat(pointsRect.X, pointsRect.Y);
                        this.PE = !this.m_rd.IsTextureDisposed(series.XIB);

                        if (this.VF == 9)
                            this.m_rd.DrawTexture(series.XIB, pointsRect.Left, pointsRect.Top, pointsRect.Width, pointsRect.Height);
                        else
                            this.m_rd.DrawTexture(series.XIB, pointsRect.Left, pointsRect.Top, pointsRect.Width + 1, pointsRect.Height + 1);
                    }
                    else
                    {
                        this.m_rd.EnableAntiAlias(series.m_pointStyle.m_bAntialiasing);
                        if (area == 0)
                        {
                            if (series.OIB[dataIndex].L.Count > 0)
                                this.m_rd.DrawWithDrawData(series.OIB[dataIndex].L[0]);
                        }
                        else if (series.PIB.Count > 0)
                        {
                            this.m_rd.DrawWithDrawData(series.PIB[0]);
                        }
                    }
                }

                // XYC runs for every series that reaches this point, even one whose line and
                // points are both hidden.
                this.XYC(minimum, maximum, series, area, layer);

                // The stencil is only disabled when it was set up for this series above.
                if (series.XJB != null)
                    this.m_rd.DisableStencil();
            }
        }

        /// <summary>
        /// The shading mode depends on the Y scale and the palette type. A linear scale gives
        /// linear or uniform shading; any other scale gives logarithmic shading for gradients and
        /// uniform otherwise. Each mode has a reversed form for reversed axes.
        /// </summary>
        private void SetPaletteToEffect(AxisY axisY, ValueRangePalette palette)
        {
            PaletteShadingMode mode;
            if (axisY.m_scaleType == ScaleType.Linear)
            {
                if (palette.m_type == PaletteType.Gradient)
                    mode = axisY.m_bReversed ? PaletteShadingMode.LinearGradientReversed : PaletteShadingMode.LinearGradient;
                else
                    mode = axisY.m_bReversed ? PaletteShadingMode.UniformReversed : PaletteShadingMode.Uniform;
            }
            else if (palette.m_type == PaletteType.Gradient)
            {
                mode = axisY.m_bReversed ? PaletteShadingMode.LogarithmicGradientReversed : PaletteShadingMode.LogarithmicGradient;
            }
            else
            {
                mode = axisY.m_bReversed ? PaletteShadingMode.UniformReversed : PaletteShadingMode.Uniform;
            }

            // An empty palette leaves the effect's variables unchanged, and the computed mode is
            // not sent.
            if (palette.NQ.Count < 1)
                return;

            this.SetPaletteStepsToEffect(axisY, palette, false);
            this.m_rd.CurrentEffectSetValue(global::A.HM.C(21829), (int)mode);
            // The range runs from the palette minimum to the last step's maximum, both converted
            // by XMD like the step limits.
            this.m_rd.CurrentEffectSetValue(global::A.HM.C(25657), axisY.XMD(palette.m_dMinValue));
            this.m_rd.CurrentEffectSetValue(global::A.HM.C(25700), axisY.XMD(palette.NQ[palette.NQ.Count - 1].m_dMaxValue));
            this.m_rd.CurrentEffectCommitChanges();
        }
    }
}
