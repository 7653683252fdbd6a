/*
 * Renders every intensity series bound to one X axis into a Direct3D 9 device, and works out where
 * a bordered title is drawn. RenderIntensitySeries gathers the axis's series and decides whether a
 * shader effect is needed. If so, it creates that effect with enough palette slots for the largest
 * visible palette and stores it in m_rd.HC, which every helper here then writes to. For each
 * drawable series it clips to the plot or segment, clears and rebuilds the stencil, regenerates
 * geometry when flagged, and draws fill passes through DrawIntensitySeriesData, then wireframe,
 * contour lines and one more per-buffer draw. Culling is switched off per series and set back to
 * counterclockwise once all series are done.
 */
using System;
using System.Collections.Generic;

using SDX = SharpDX;
using SDX_Direct3D9 = SharpDX.Direct3D9;

namespace Arction.WPF.LightningChartUltimate
{
    public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, IChartNode
    {
        #region GetTitleDrawPoint
        /// <summary>
        /// Returns the point a title is drawn at and sets both alignments, writing FB, BB, CB and
        /// DB on the title as side effects. When GB.X is NaN the point stays at (T + V, U + AB).
        /// Otherwise Y comes from the Y axis mapping of GB.Y, and X is placed in the left margin,
        /// the right margin or the graph area. In each placed case X is shifted left by half of
        /// GC.Width.
        /// </summary>
        private PointFloat GetTitleDrawPoint(Arction.WPF.LightningChartUltimate.Titles.BorderedFilledTitle title, ref Alignment horizontalAlignment, ref Alignment verticalAlignment)
        {
            // Always centered horizontally; the value passed in by ref is ignored.
            horizontalAlignment = Alignment.Center;
            // Default point, kept as is when GB.X is NaN or when no X axis can be found.
            PointFloat gpuPoint = new PointFloat(title.T + title.V, title.U + title.AB);
            // A NaN X in GB skips all axis-based positioning, so only the rotation shift and the
            // IC/JC offset below apply.
            if (!double.IsNaN(title.GB.X))
            {
                Arction.WPF.LightningChartUltimate.Axes.AxisX xNode = title.IB;
                Arction.WPF.LightningChartUltimate.Axes.AxisY yNode = title.JB;
                bool bSeries = false;
                // Starts with the same Y as the default point and is kept when no Y axis is
                // available.
                float fYGPU = title.U + title.AB;
                // When the title's A is an XY series, that series's axes replace the title's own
                // IB and JB. The X position is then taken from the axis value instead of T + V.
                if (title.A is Arction.WPF.LightningChartUltimate.SeriesXY.SeriesBaseXY)
                {
                    Arction.WPF.LightningChartUltimate.SeriesXY.SeriesBaseXY series = title.A as Arction.WPF.LightningChartUltimate.SeriesXY.SeriesBaseXY;
                    xNode = series.IB;
                    yNode = series.JB;
                    bSeries = true;
                }
                // Only the Y axis mapping depends on GB.Y; the title's pixel Y (U + AB) is
                // overridden whenever a Y axis exists.
                if (yNode != null)
                {
                    fYGPU = yNode.ValueToCoord(title.GB.Y);
                }
                // FB holds Y as a fraction of RZ less the bottom margin. Example: RZ = 600, bottom
                // margin 100 and fYGPU 250 give FB = 0.5.
                title.FB = fYGPU / (RZ - m_viewXY.m_iMarginBottom);

                // With no axis from the title or its series, the first X axis of the view is used,
                // so axis-less titles still get margin handling.
                if (xNode == null && m_viewXY.m_listXAxes != null && 0 < m_viewXY.m_listXAxes.Count)
                {
                    xNode = m_viewXY.m_listXAxes[0];
                }

                if (xNode != null)
                {
                    // Margin tests use the pixel X (T + V), not the axis value, even for
                    // series-attached titles.
                    float fXGPU = title.T + title.V;
                    // Both margin flags are cleared first so that at most one of them is true
                    // afterwards.
                    title.CB = false;
                    title.DB = false;
                    // Left margin case: BB is the position as a fraction of the left margin.
                    // Example: margin 80 and fXGPU 40 give BB = 0.5 and X = 40 minus half the
                    // title width.
                    if (fXGPU < m_viewXY.m_iMarginLeft)
                    {
                        title.BB = fXGPU / m_viewXY.m_iMarginLeft;
                        title.CB = true;
                        gpuPoint = new PointFloat((title.BB * m_viewXY.m_iMarginLeft) - title.GC.Width / 2.0f, fYGPU);
                    }
                    else if (fXGPU > SZ - m_viewXY.m_iMarginRight)
                    {
                        // Right margin case: fTemp is the distance past the plot's right edge.
                        // Example: SZ = 1000, right margin 50 and fXGPU 975 give fTemp 25, BB 0.5
                        // and X = 950 + 25 minus half the width.
                        float fTemp = fXGPU - SZ + m_viewXY.m_iMarginRight;
                        title.BB = fTemp / m_viewXY.m_iMarginRight;
                        title.DB = true;
                        gpuPoint = new PointFloat(SZ - m_viewXY.m_iMarginRight + title.BB * m_viewXY.m_iMarginRight - title.GC.Width / 2.0f, fYGPU);
                    }
                    else if (bSeries)
                    {
                        // Inside the graph area, a series-attached title follows its series's X
                        // axis by mapping GB.X to a coordinate.
                        float fXGPUS = xNode.ValueToCoord(title.GB.X);
                        gpuPoint = new PointFloat(fXGPUS - title.GC.Width / 2.0f, fYGPU);
                    }
                    else
                    {
                        // Inside the graph area without a series, the pixel X is used unchanged,
                        // only centered on the width.
                        gpuPoint = new PointFloat(fXGPU - title.GC.Width / 2.0f, fYGPU);
                    }
                }
            }
            // Any angle that is not a whole multiple of 360 (for example 90 or -90) moves X right
            // by half the width, cancelling the centering, and centers vertically. Angles such as
            // 0, 360 or -720 use Far vertical alignment.
            if (title.m_dAngle % 360 != 0)
            {
                gpuPoint.X += (title.GC.Width / 2.0f);
                verticalAlignment = Alignment.Center;
            }
            else
            {
                verticalAlignment = Alignment.Far;
            }
            // IC and JC offsets are added last in every case, including the NaN path.
            gpuPoint.X += title.IC;
            gpuPoint.Y += title.JC;
            return gpuPoint;
        }
        #endregion
        #region SetPaletteToEffect
        /// <summary>
        /// Uploads every band of the palette's BJB list into the shared effect HC, one indexed
        /// value and one indexed color per band, then the band count, and commits. bHalfAlpha
        /// halves each band's alpha and is used for the second cross-triangulation pass.
        /// </summary>
        private void SetPaletteToEffect(ValueRangePalette palette, bool bHalfAlpha)
        {
            int iColorsSet = 0;

            // When BJB no longer has one entry per step, SHD is called first, so the loop below
            // reads BJB as it is after that call.
            if (palette.BJB.Count != palette.m_listSteps.Count)
            {
                palette.SHD();
            }
            // iBand is read once before the loop; the number of bands uploaded is the BJB count at
            // that moment.
            for (int iBand = palette.BJB.Count, i = 0; i < iBand; i++)
            {
                // Parameter names are built by joining fixed strings around the band index, so
                // band i fills slot i; the band's max value is narrowed to float.
                m_rd.HC.SetValue(global::A.DK.B(21071) + i.ToString() + global::A.DK.B(21128), (float)palette.BJB[i].m_dMaxValue);
                System.Drawing.Color color = palette.BJB[i].m_color;
                if (bHalfAlpha)
                {
                    // Integer division halves alpha: 255 becomes 127 and 1 becomes 0, so nearly
                    // transparent bands vanish in the second pass.
                    color = System.Drawing.Color.FromArgb(color.A / 2, (int)color.R, (int)color.G, (int)color.B);
                }
                m_rd.HC.SetValue(global::A.DK.B(21131) + i.ToString() + global::A.DK.B(21128), new SDX.Color4(color));
                iColorsSet++;
            }
            // The count written equals iBand, telling the effect how many of its slots are in use.
            m_rd.HC.SetValue(global::A.DK.B(21182), iColorsSet);
            // Flushes the values just set so that the next draw uses them.
            m_rd.HC.CommitChanges();
        }
        #endregion
        #region SetWireframePaletteToEffect
        /// <summary>
        /// Uploads the series palette bands to HC for paletted wireframe or dot drawing. It skips
        /// the SHD resync and the alpha halving, and leaves HC untouched for any other wireframe
        /// type.
        /// </summary>
        void SetWireframePaletteToEffect(Arction.WPF.LightningChartUltimate.SeriesXY.IntensitySeriesBase series)
        {
            int iColorsSet = 0;

            bool bSurfaceWithWireframe = false;
            // Only the two paletted wireframe types need palette values; every other type returns
            // without touching the effect.
            if (series.m_wireframeType == SurfaceWireframeType.DotsPaletted || series.m_wireframeType == SurfaceWireframeType.WireframePaletted)
                bSurfaceWithWireframe = true;

            if (bSurfaceWithWireframe == true)
            {
                for (int iBand = series.m_palette.BJB.Count, i = 0; i < iBand; i++)
                {
                    m_rd.HC.SetValue(global::A.DK.B(21071) + i.ToString() + global::A.DK.B(21128), (float)series.m_palette.BJB[i].m_dMaxValue);
                    m_rd.HC.SetValue(global::A.DK.B(21131) + i.ToString() + global::A.DK.B(21128), new SDX.Color4(series.m_palette.BJB[i].m_color));
                    iColorsSet++;
                }
                m_rd.HC.SetValue(global::A.DK.B(21182), iColorsSet);
                m_rd.HC.CommitChanges();
            }
        }
        #endregion

        #region RenderIntensitySeries
        /// <summary>
        /// Draws every intensity series whose assigned X axis is axisX, using buffer iBufferIndex
        /// (0 or 1) of each series; dMin and dMax are passed on to HLC and EPB.
        /// </summary>
        private void RenderIntensitySeries(Arction.WPF.LightningChartUltimate.Axes.AxisX axisX, double dMin, double dMax, int iBufferIndex, double dReserved, int iReserved)
        {
            // Nothing can be drawn without the renderer.
            if (m_rd == null)
                return;

            // Series keep paired data for exactly two buffers (for example MG/NG, QG/RG, SG/TG),
            // so any other index draws nothing.
            if (iBufferIndex < 0 || iBufferIndex > 1)
                return;

            IList<Arction.WPF.LightningChartUltimate.SeriesXY.IntensitySeriesBase> lisIntensitySeries = m_viewXY.GetIntensitySeriesOfAxisX(axisX);
            // Returning here when nothing is visible leaves the effect and render states unchanged
            // for this axis.
            bool bAnyVisibleIntensitySeries = false;
            foreach (Arction.WPF.LightningChartUltimate.SeriesXY.IntensitySeriesBase series in lisIntensitySeries)
            {
                if (series.m_bVisible == true)
                {
                    bAnyVisibleIntensitySeries = true;
                    break;
                }
            }
            if (bAnyVisibleIntensitySeries == false)
                return;

            // The effect is created once for all series of this axis, so it is sized by the
            // largest visible palette. Example: visible palettes of 5 and 12 steps give 12.
            int iMaxIntensityColorSteps = 0;
            foreach (Arction.WPF.LightningChartUltimate.SeriesXY.IntensitySeriesBase series in lisIntensitySeries)
            {
                if (series.m_bVisible == true)
                {
                    int iSeriesColorSteps = series.m_palette.m_listSteps.Count;
                    if (iSeriesColorSteps > iMaxIntensityColorSteps)
                        iMaxIntensityColorSteps = iSeriesColorSteps;

                    // Visible series missing A or B get their sub-node owners set to the view
                    // before drawing.
                    if (series.A == null || series.B == null)
                        series.SetSubNodeOwners(m_viewXY);
                }
            }

            // The effect is needed if any visible series uses paletted or toned fill, fast color
            // or paletted contour zones, or a paletted wireframe. Otherwise HC is not replaced
            // here.
            bool bRequireEffect = false;
            foreach (Arction.WPF.LightningChartUltimate.SeriesXY.IntensitySeriesBase series in lisIntensitySeries)
            {
                if (series.m_bVisible == true)
                {
                    if (series.m_fillStyle == IntensityFillStyle.Paletted || series.m_fillStyle == IntensityFillStyle.Toned || series.m_contourLineType == ContourLineType.FastColorZones || series.m_contourLineType == ContourLineType.FastPalettedZones || series.m_wireframeType == SurfaceWireframeType.DotsPaletted || series.m_wireframeType == SurfaceWireframeType.WireframePaletted)
                        bRequireEffect = true;
                }
            }

            if (bRequireEffect)
            {
                // A failed effect creation aborts the whole call before any render state is
                // changed, so no intensity series of this axis is drawn.
                m_rd.HC = m_rd.CG(global::A.JJ.h.C, iMaxIntensityColorSteps);
                if (m_rd.HC == null)
                {
                    return;
                }
            }

            // Set by SVB for each series; a series is drawn only when this is false after its SVB
            // call.
            bool bSeriesSkipped = false;

            // TG supplies the effective plot area, used as the clip rectangle unless segment
            // limiting narrows it.
            System.Drawing.RectangleF stEffectiveArea = m_rd.TG();

            // With no axis layout object, layered layout is assumed, which never limits to a
            // segment.
            YAxesLayout yAxesLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
                yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;

            // Every series in the list is visited, including hidden ones, because the index fix-up
            // and SVB below run before the visibility test.
            foreach (Arction.WPF.LightningChartUltimate.SeriesXY.IntensitySeriesBase series_loop in lisIntensitySeries)
            {
                // An out-of-range Y axis index is written back as 0 on the series itself, so the
                // fix-up persists; negative indices are left as they are.
                if (m_viewXY.m_listYAxes.Count <= series_loop.m_iAssignYAxisIndex)
                {
                    series_loop.m_iAssignYAxisIndex = 0;
                }
                // Series with a negative X or Y axis index are skipped entirely.
                if (series_loop.m_iAssignYAxisIndex >= 0 && series_loop.m_iAssignXAxisIndex >= 0)
                {
                    series_loop.SVB(ref bSeriesSkipped);
                    if (series_loop.m_bVisible == true && bSeriesSkipped == false)
                    {
                        // JB is resolved from the index only when unset and then cached on the
                        // series; once set, it is not re-read from the index here.
                        if (series_loop.JB == null)
                        {
                            if (series_loop.m_iAssignYAxisIndex < 0 || m_viewXY.m_listYAxes.Count <= series_loop.m_iAssignYAxisIndex)
                                continue;

                            series_loop.JB = m_viewXY.m_listYAxes[series_loop.m_iAssignYAxisIndex];
                        }

                        // IB is resolved the same way; a series whose X index is out of range is
                        // skipped.
                        if (series_loop.IB == null)
                        {
                            if (series_loop.m_iAssignXAxisIndex < 0 || m_viewXY.m_listXAxes.Count <= series_loop.m_iAssignXAxisIndex)
                                continue;

                            series_loop.IB = m_viewXY.m_listXAxes[series_loop.m_iAssignXAxisIndex];
                        }

                        // Only series whose resolved X axis is the one being rendered are drawn in
                        // this call.
                        if (axisX == series_loop.IB)
                        {
                            // The segment top and height are also used later for the view-limiting
                            // area.
                            series_loop.JB.GetGraphSegmentTopAndHeight(out float fSegmentTop, out float fSegmentHeight);

                            System.Drawing.RectangleF rctYStackSegment = stEffectiveArea;
                            // Limiting applies only in Stacked or Segmented layout. Intersect
                            // keeps the segment inside the plot: area top 50, height 400 and
                            // segment top 30, height 100 give rows 50 to 130.
                            if (series_loop.m_bLimitYToStackSegment == true)
                            {
                                if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
                                {
                                    rctYStackSegment = new System.Drawing.RectangleF(stEffectiveArea.Left, fSegmentTop, stEffectiveArea.Width, fSegmentHeight);
                                    rctYStackSegment.Intersect(stEffectiveArea);
                                }
                            }

                            // SG takes the chosen rectangle as the clip area for everything this
                            // series draws.
                            m_rd.SG(rctYStackSegment);

                            // The stencil is cleared to 0 for each series so that one series's
                            // stencil never masks the next; with only the Stencil flag, the color
                            // argument is not applied.
                            m_rd.TD.Clear(SDX_Direct3D9.ClearFlags.Stencil, DBB, 1.0f, 0);
                            // Culling is turned off so polygons of either winding are drawn; it is
                            // restored after the loop.
                            m_rd.TD.SetRenderState(SDX_Direct3D9.RenderState.CullMode, SDX_Direct3D9.Cull.None);

                            // When this buffer's LG flag is set, InvalidateStencil is called
                            // before any stencil polygons are drawn.
                            if (series_loop.LG[iBufferIndex] == true)
                            {
                                series_loop.InvalidateStencil();
                            }

                            // Records whether any additive polygon was drawn, which decides how
                            // the subtractive areas and the view-limiting area are applied.
                            bool bStencilWasAssigned = false;
                            //Add
                            if (series_loop.m_intensitySeriesStencil != null && series_loop.m_intensitySeriesStencil.m_listAdditiveStencilData != null && 0 < series_loop.m_intensitySeriesStencil.m_listAdditiveStencilData.Count)
                            {
                                // Each stencil area holds PGB, a list of polygons where each
                                // polygon is an array of A.XI items, and QGB, a parallel array of
                                // clockwise flags per item.
                                IList<Arction.WPF.LightningChartUltimate.Maps.StencilArea> lisStencilData = series_loop.m_intensitySeriesStencil.m_listAdditiveStencilData;
                                int iPartCount = lisStencilData.Count;
                                for (int iPart = 0; iPart < iPartCount; iPart++)
                                {
                                    // Areas with no polygon list are skipped.
                                    if (lisStencilData[iPart].PGB != null)
                                    {
                                        int iPolyonCount = lisStencilData[iPart].PGB.Count;
                                        bool bIgnoreHoles = lisStencilData[iPart].m_bIgnoreHoles;
                                        for (int iPolyon = 0; iPolyon < iPolyonCount; iPolyon++)
                                        {
                                            A.XI[] vertexBufferArray = lisStencilData[iPart].PGB[iPolyon];
                                            // Empty or null polygons neither draw nor count as an
                                            // assigned stencil.
                                            if (vertexBufferArray != null && 0 < vertexBufferArray.Length)
                                            {
                                                bStencilWasAssigned = true;
                                                // QGB[iPolyon] must be at least as long as the
                                                // polygon's item array, because it is indexed with
                                                // the same counter.
                                                bool[] isClockWiseArray = lisStencilData[iPart].QGB[iPolyon];
                                                int iBufferCount = vertexBufferArray.Length;
                                                // Ignoring holes sends every item of the polygon to
                                                // UG regardless of winding.
                                                if (bIgnoreHoles) //Ignore holes
                                                {
                                                    for (int iBuffer = 0; iBuffer < iBufferCount; iBuffer++)
                                                    {
                                                        m_rd.UG(vertexBufferArray[iBuffer]);
                                                    }
                                                }
                                                else //Respect holes.
                                                {
                                                    // Respecting holes sends clockwise items to VG and
                                                    // all others to UG.
                                                    for (int iBuffer = 0; iBuffer < iBufferCount; iBuffer++)
                                                    {
                                                        if (isClockWiseArray[iBuffer] == true)
                                                        {
                                                            m_rd.VG(vertexBufferArray[iBuffer]);
                                                        }
                                                        else
                                                        {
                                                            m_rd.UG(vertexBufferArray[iBuffer]);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            //Subtract
                            if (series_loop.m_intensitySeriesStencil != null && series_loop.m_intensitySeriesStencil.m_listSubtractiveStencilData != null && 0 < series_loop.m_intensitySeriesStencil.m_listSubtractiveStencilData.Count)
                            {
                                // Subtractive areas are walked the same way, but which items are
                                // drawn depends on whether any additive polygon was drawn above.
                                IList<Arction.WPF.LightningChartUltimate.Maps.StencilArea> lisStencilData = series_loop.m_intensitySeriesStencil.m_listSubtractiveStencilData;
                                int iPartCount = lisStencilData.Count;
                                for (int iPart = 0; iPart < iPartCount; iPart++)
                                {
                                    if (lisStencilData[iPart].PGB != null)
                                    {
                                        int iPolyonCount = lisStencilData[iPart].PGB.Count;
                                        bool bIgnoreHoles = lisStencilData[iPart].m_bIgnoreHoles;
                                        for (int iPolyon = 0; iPolyon < iPolyonCount; iPolyon++)
                                        {
                                            A.XI[] vertexBufferArray = lisStencilData[iPart].PGB[iPolyon];
                                            if (vertexBufferArray != null && 0 < vertexBufferArray.Length)
                                            {
                                                bool[] isClockWiseArray = lisStencilData[iPart].QGB[iPolyon];
                                                int iBufferCount = vertexBufferArray.Length;
                                                // With holes ignored, subtractive areas act only
                                                // when an additive stencil exists, and then only
                                                // their non-clockwise items go to VG.
                                                if (bIgnoreHoles) //Ignore holes
                                                {
                                                    if (bStencilWasAssigned == true)
                                                    {
                                                        for (int iBuffer = 0; iBuffer < iBufferCount; iBuffer++)
                                                        {
                                                            if (isClockWiseArray[iBuffer] == false)
                                                            {
                                                                m_rd.VG(vertexBufferArray[iBuffer]);
                                                            }
                                                        }
                                                    }
                                                }
                                                else //Respect holes.
                                                {
                                                    // With no additive stencil, only the clockwise items
                                                    // are sent to UG and the rest are skipped.
                                                    if (bStencilWasAssigned == false) //Make filled
                                                    {
                                                        for (int iBuffer = 0; iBuffer < iBufferCount; iBuffer++)
                                                        {
                                                            if (isClockWiseArray[iBuffer] == true)
                                                            {
                                                                m_rd.UG(vertexBufferArray[iBuffer]);
                                                            }
                                                        }
                                                    }
                                                    else //Make holes
                                                    {
                                                        // With an additive stencil, clockwise items go to UG
                                                        // and the others to VG, the reverse of the additive
                                                        // respect-holes mapping.
                                                        for (int iBuffer = 0; iBuffer < iBufferCount; iBuffer++)
                                                        {
                                                            if (isClockWiseArray[iBuffer] == true)
                                                            {
                                                                m_rd.UG(vertexBufferArray[iBuffer]);
                                                            }
                                                            else
                                                            {
                                                                m_rd.VG(vertexBufferArray[iBuffer]);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            //Positive view limiting area
                            if (series_loop.UE != null)
                            {
                                // HLC builds the view-limiting area from the series, the value
                                // range and the segment.
                                var viewLimitingArea = HLC(series_loop, dMin, dMax, fSegmentTop, fSegmentHeight);
                                if (bStencilWasAssigned == false)
                                {
                                    //No stencil limiting was assigned => Use as positive clipping area.
                                    m_rd.UG(KW);
                                }
                                // The view-limiting area is sent to VG whether or not an additive
                                // stencil was drawn; KW precedes it only when none was.
                                m_rd.VG(viewLimitingArea);
                            }

                            // Reset per series; set when solid filling means the effect-driven
                            // fill draw must be skipped.
                            bool bFilledSurface = false;
                            // Geometry is rebuilt by EPB when this buffer's LG flag is set or when
                            // this buffer's data (MG for 0, NG for 1) is missing.
                            if (series_loop.LG[iBufferIndex] == true || (series_loop.MG == null && iBufferIndex == 0) || (series_loop.NG == null && iBufferIndex == 1))
                            {
                                float fYSegmentTop = 0;
                                float fYSegmentHeight = 0;
                                // The segment is read through YAxes by index here, not through the
                                // cached JB.
                                m_viewXY.YAxes[series_loop.m_iAssignYAxisIndex].GetGraphSegmentTopAndHeight(out fYSegmentTop, out fYSegmentHeight);
                                series_loop.EPB(dMin, dMax, iBufferIndex, fYSegmentTop, fYSegmentHeight);
                            }

                            // Pixel rendering applies only to grid series; all other series take
                            // the geometry path.
                            bool bPixelRendering = false;
                            Arction.WPF.LightningChartUltimate.SeriesXY.IntensityGridSeries gridSeries = null;
                            if (series_loop is Arction.WPF.LightningChartUltimate.SeriesXY.IntensityGridSeries)
                            {
                                gridSeries = (Arction.WPF.LightningChartUltimate.SeriesXY.IntensityGridSeries)series_loop;
                                bPixelRendering = gridSeries.m_bPixelRendering;
                            }

                            // Technique, tone color, contour color and half the fast contour zone
                            // range are set once per series. Example: a range of 10 stores 5.
                            if (bRequireEffect == true)
                            {
                                m_rd.HC.Technique = global::A.DK.B(21231);
                                m_rd.HC.SetValue<SDX.Color4>(global::A.DK.B(21262), new SDX.Color4(series_loop.m_toneColor));
                                m_rd.HC.SetValue<SDX.Color4>(global::A.DK.B(13408), new SDX.Color4(series_loop.m_contourLineStyle.m_color));
                                m_rd.HC.SetValue(global::A.DK.B(21291), (float)(series_loop.m_dFastContourZoneRange / 2.0));
                            }

                            // Cross triangulating adds a second fill pass, which draws with
                            // half-alpha palette colors.
                            int iPasses = 1;
                            if (series_loop.m_bUseCrossTriangulating == true)
                                iPasses++;

                            // Pixel-rendered grid series always use one pass, whatever the
                            // cross-triangulation setting.
                            if (series_loop is Arction.WPF.LightningChartUltimate.SeriesXY.IntensityGridSeries)
                            {
                                bPixelRendering = gridSeries.m_bPixelRendering;
                                if (bPixelRendering)
                                    iPasses = 1;
                            }

                            // When true, the BeginPass(0)/EndPass pair around the main draw is
                            // skipped. It is set by the pixel branch for toned or
                            // FromSurfacePoints fill, or when highlighting.
                            bool bSubPass0NeedBeginEndPass = false;
                            for (int iPass = 0; iPass < iPasses; iPass++)
                            {
                                if (bRequireEffect == true)
                                {
                                    // The palette is uploaded again for each pass; pass 1 gets
                                    // halved alpha.
                                    SetPaletteToEffect(series_loop.m_palette, iPass == 1);
                                }
                                var coloringMethod = LightningChartUltimate.KC.A;
                                // Pixel branch: toned and FromSurfacePoints fills need no palette
                                // parameters; solid fill marks the surface filled so the effect
                                // fill is skipped. Paletted fill picks a coloring value by palette
                                // type.
                                if (bPixelRendering)
                                {
                                    bool needPalette = true;
                                    if (series_loop.m_fillStyle == IntensityFillStyle.Toned)
                                    {
                                        bSubPass0NeedBeginEndPass = true;
                                        needPalette = false;
                                    }
                                    else if (series_loop.m_fillStyle == IntensityFillStyle.Solid)
                                    {
                                        bFilledSurface = true;
                                        needPalette = false;
                                    }
                                    else if (series_loop.m_fillStyle == IntensityFillStyle.FromSurfacePoints)
                                    {
                                        bSubPass0NeedBeginEndPass = true;
                                        needPalette = false;
                                    }
                                    else if (series_loop.m_fillStyle == IntensityFillStyle.Paletted)
                                    {
                                        if (series_loop.m_palette.m_type == PaletteType.Steps)
                                        {
                                            coloringMethod = LightningChartUltimate.KC.CB;
                                        }
                                        else
                                        {
                                            coloringMethod = LightningChartUltimate.KC.DB;
                                        }
                                    }

                                    if (bRequireEffect == true)
                                    {
                                        // Only paletted pixel fills pass the grid series's ALB and
                                        // BLB values to the effect.
                                        if (needPalette == true)
                                        {
                                            m_rd.HC.SetValue(global::A.DK.B(21334), gridSeries.ALB);
                                            m_rd.HC.SetValue(global::A.DK.B(21367), gridSeries.BLB);
                                        }
                                    }
                                }
                                else
                                {
                                    // Geometry branch: the coloring value depends on fill style,
                                    // palette type and, for FromSurfacePoints, the pass. A fast
                                    // color or paletted contour type overrides the base choice:
                                    // Paletted with a Gradient palette and FastPalettedZones gives
                                    // KC.BB.
                                    if (series_loop.m_fillStyle == IntensityFillStyle.FromSurfacePoints)
                                    {
                                        if (iPass == 0)
                                        {
                                            coloringMethod = LightningChartUltimate.KC.G;
                                            if (series_loop.m_contourLineType == ContourLineType.FastColorZones)
                                            {
                                                coloringMethod = LightningChartUltimate.KC.H;
                                            }
                                            else if (series_loop.m_contourLineType == ContourLineType.FastPalettedZones)
                                            {
                                                coloringMethod = LightningChartUltimate.KC.I;
                                            }
                                        }
                                        else
                                        {
                                            coloringMethod = LightningChartUltimate.KC.J;
                                            if (series_loop.m_contourLineType == ContourLineType.FastColorZones)
                                            {
                                                coloringMethod = LightningChartUltimate.KC.K;
                                            }
                                            else if (series_loop.m_contourLineType == ContourLineType.FastPalettedZones)
                                            {
                                                coloringMethod = LightningChartUltimate.KC.L;
                                            }
                                        }
                                    }
                                    else if (series_loop.m_fillStyle == IntensityFillStyle.Paletted)
                                    {
                                        if (series_loop.m_palette.m_type == PaletteType.Gradient)
                                        {
                                            coloringMethod = LightningChartUltimate.KC.V;
                                            if (series_loop.m_contourLineType == ContourLineType.FastColorZones)
                                            {
                                                coloringMethod = LightningChartUltimate.KC.AB;
                                            }
                                            else if (series_loop.m_contourLineType == ContourLineType.FastPalettedZones)
                                            {
                                                coloringMethod = LightningChartUltimate.KC.BB;
                                            }
                                        }
                                        else
                                        {
                                            coloringMethod = LightningChartUltimate.KC.Q;
                                            if (series_loop.m_contourLineType == ContourLineType.FastColorZones)
                                            {
                                                coloringMethod = LightningChartUltimate.KC.T;
                                            }
                                            else if (series_loop.m_contourLineType == ContourLineType.FastPalettedZones)
                                            {
                                                coloringMethod = LightningChartUltimate.KC.U;
                                            }
                                        }
                                    }
                                    else if (series_loop.m_fillStyle == IntensityFillStyle.Toned)
                                    {
                                        coloringMethod = LightningChartUltimate.KC.M;
                                        if (series_loop.m_contourLineType == ContourLineType.FastColorZones)
                                        {
                                            coloringMethod = LightningChartUltimate.KC.O;
                                        }
                                        else if (series_loop.m_contourLineType == ContourLineType.FastPalettedZones)
                                        {
                                            coloringMethod = LightningChartUltimate.KC.P;
                                        }
                                    }
                                    else if (series_loop.m_fillStyle == IntensityFillStyle.Solid)
                                    {
                                        // Solid fill alone needs no effect draw, but fast contour
                                        // zones must be drawn by the effect, so they clear
                                        // bFilledSurface again.
                                        coloringMethod = LightningChartUltimate.KC.B;
                                        bFilledSurface = true;
                                        if (series_loop.m_contourLineType == ContourLineType.FastColorZones)
                                        {
                                            coloringMethod = LightningChartUltimate.KC.C;
                                            bFilledSurface = false;
                                        }
                                        else if (series_loop.m_contourLineType == ContourLineType.FastPalettedZones)
                                        {
                                            coloringMethod = LightningChartUltimate.KC.F;
                                            bFilledSurface = false;
                                        }
                                    }
                                }
                                if (bRequireEffect == true)
                                {
                                    // The chosen coloring value is sent as an int and committed
                                    // before drawing.
                                    m_rd.HC.SetValue(global::A.DK.B(21400), (int)coloringMethod);
                                    m_rd.HC.CommitChanges();
                                }

                                // A filled surface skips the fill draw for this pass; the
                                // wireframe, contours and later buffers below are still drawn.
                                if (bFilledSurface == false)
                                {
                                    bool bHighlight = false;
                                    // Highlighting needs a highlight mode other than None and
                                    // either mouse interaction with a non-zero K, or SE set. The
                                    // result is stored in RE on the series.
                                    if (series_loop.m_mouseHighlight != MouseOverHighlight.None && ((series_loop.m_bMouseInteraction && (int)series_loop.K != 0) || series_loop.SE == true))
                                    {
                                        bHighlight = true;
                                    }
                                    series_loop.RE = bHighlight;
                                    // Mesh series call DG(true) before drawing; DG(false) follows
                                    // for every series once the pass is done.
                                    if (series_loop is Arction.WPF.LightningChartUltimate.SeriesXY.IntensityMeshSeries)
                                    {
                                        m_rd.DG(true);
                                    }

                                    if (bHighlight)
                                    {
                                        if (bPixelRendering)
                                        {
                                            bSubPass0NeedBeginEndPass = true;
                                        }
                                    }

                                    // One Begin/End brackets both the main draw and any highlight
                                    // draw of this pass.
                                    if (bRequireEffect == true)
                                    {
                                        m_rd.HC.Begin();
                                        if (bSubPass0NeedBeginEndPass == false)
                                            m_rd.HC.BeginPass(0);
                                    }

                                    // The main draw uses effect pass 0 unless the sub-pass flag
                                    // left it to DrawIntensitySeriesData's own state.
                                    DrawIntensitySeriesData(series_loop, iBufferIndex, iPass, bPixelRendering);

                                    if (bRequireEffect == true)
                                    {
                                        if (bSubPass0NeedBeginEndPass == false)
                                            m_rd.HC.EndPass();
                                    }

                                    if (bHighlight)
                                    {
                                        // The highlight redraw uses effect pass 1. For pixel
                                        // rendering it uses pass 2 with a gradient palette,
                                        // otherwise pass 3.
                                        int iHighlightEffectSubPass = 1;
                                        if (bPixelRendering)
                                        {
                                            if (series_loop.m_palette.m_type == PaletteType.Gradient)
                                                iHighlightEffectSubPass = 2;
                                            else
                                                iHighlightEffectSubPass = 3;
                                        }

                                        // Blink increments QZ on each highlighted draw and uses
                                        // the BZ color; Simple uses a fixed default color. Both
                                        // use a factor of 0.5.
                                        if (series_loop.m_mouseHighlight == MouseOverHighlight.Blink)
                                        {
                                            QZ++;
                                            if (bRequireEffect == true)
                                            {
                                                m_rd.HC.SetValue<SDX.Color4>(global::A.DK.B(21423), new SDX.Color4(BZ));
                                                m_rd.HC.SetValue(global::A.DK.B(21448), 0.5f);
                                                m_rd.HC.CommitChanges();

                                                m_rd.HC.BeginPass(iHighlightEffectSubPass);
                                            }
                                            // The series data is drawn a second time with the
                                            // highlight pass active on top of the main draw.
                                            DrawIntensitySeriesData(series_loop, iBufferIndex, iPass, bPixelRendering);

                                            if (bRequireEffect == true)
                                                m_rd.HC.EndPass();
                                        }
                                        else if (series_loop.m_mouseHighlight == MouseOverHighlight.Simple)
                                        {
                                            if (bRequireEffect == true)
                                            {
                                                m_rd.HC.SetValue<SDX.Color4>(global::A.DK.B(21423), new SDX.Color4(DefaultColors.I));
                                                m_rd.HC.SetValue(global::A.DK.B(21448), 0.5f);
                                                m_rd.HC.CommitChanges();

                                                m_rd.HC.BeginPass(iHighlightEffectSubPass);
                                            }
                                            DrawIntensitySeriesData(series_loop, iBufferIndex, iPass, bPixelRendering);

                                            if (bRequireEffect == true)
                                                m_rd.HC.EndPass();
                                        }
                                    }

                                    // End closes the effect opened above after both the main and
                                    // highlight draws.
                                    if (bRequireEffect == true)
                                    {
                                        m_rd.HC.End();
                                    }
                                    m_rd.DG(false);
                                }
                            }
                            // Plain and source-point-colored wireframes draw buffer QG (index 0)
                            // or RG (index 1) without the effect, using whatever device state is
                            // current.
                            if (series_loop.m_wireframeType == SurfaceWireframeType.Wireframe || series_loop.m_wireframeType == SurfaceWireframeType.Dots)
                            {
                                if (iBufferIndex == 0)
                                {
                                    if (series_loop.QG != null)
                                        m_rd.WI(series_loop.QG);
                                }
                                else if (iBufferIndex == 1)
                                {
                                    if (series_loop.RG != null)
                                        m_rd.WI(series_loop.RG);
                                }
                            }
                            else if (series_loop.m_wireframeType == SurfaceWireframeType.WireframeSourcePointColored || series_loop.m_wireframeType == SurfaceWireframeType.DotsSourcePointColored)
                            {
                                if (iBufferIndex == 0)
                                {
                                    if (series_loop.QG != null)
                                        m_rd.WI(series_loop.QG);
                                }
                                else if (iBufferIndex == 1)
                                {
                                    if (series_loop.RG != null)
                                        m_rd.WI(series_loop.RG);
                                }
                            }
                            else if (series_loop.m_wireframeType == SurfaceWireframeType.WireframePaletted || series_loop.m_wireframeType == SurfaceWireframeType.DotsPaletted)
                            {
                                // Paletted wireframes fall back to a plain draw when no effect
                                // exists, for example when no visible series required one.
                                if (m_rd.HC == null)
                                {
                                    if (iBufferIndex == 0)
                                    {
                                        if (series_loop.QG != null)
                                            m_rd.WI(series_loop.QG);
                                    }
                                    else if (iBufferIndex == 1)
                                    {
                                        if (series_loop.RG != null)
                                            m_rd.WI(series_loop.RG);
                                    }
                                }
                                else
                                {
                                    // With an effect, the coloring value follows the palette type,
                                    // the bands are uploaded, and the wireframe is drawn inside
                                    // pass 0.
                                    m_rd.HC.Technique = global::A.DK.B(21231);
                                    if (series_loop.m_palette.m_type == PaletteType.Steps)
                                    {
                                        m_rd.HC.SetValue(global::A.DK.B(21400), (int)LightningChartUltimate.KC.CB);
                                    }
                                    else
                                    {
                                        m_rd.HC.SetValue(global::A.DK.B(21400), (int)LightningChartUltimate.KC.DB);
                                    }
                                    SetWireframePaletteToEffect(series_loop);

                                    m_rd.HC.Begin();
                                    m_rd.HC.BeginPass(0);
                                    if (iBufferIndex == 0)
                                    {
                                        if (series_loop.QG != null)
                                            m_rd.WI(series_loop.QG);
                                    }
                                    else if (iBufferIndex == 1)
                                    {
                                        if (series_loop.RG != null)
                                            m_rd.WI(series_loop.RG);
                                    }
                                    m_rd.HC.EndPass();
                                    m_rd.HC.End();
                                }
                            }

                            // Contour lines are drawn from SG for buffer 0 and TG for buffer 1,
                            // with DG set from whether the contour style uses Normal antialiasing
                            // and cleared afterwards.
                            if (iBufferIndex == 0)
                            {
                                if (series_loop.SG != null)
                                {
                                    m_rd.DG(series_loop.m_contourLineStyle.m_enumAntiAliasing == LineAntialias.Normal);
                                    foreach (A.XI vertexBuffer in series_loop.SG)
                                    {
                                        m_rd.WI(vertexBuffer);
                                    }
                                    m_rd.DG(false);
                                }
                            }
                            else
                            {
                                if (series_loop.TG != null)
                                {
                                    m_rd.DG(series_loop.m_contourLineStyle.m_enumAntiAliasing == LineAntialias.Normal);
                                    foreach (A.XI vertexBuffer in series_loop.TG)
                                    {
                                        m_rd.WI(vertexBuffer);
                                    }
                                    m_rd.DG(false);
                                }
                            }

                            // Last, the series's UG (buffer 0) or VG (buffer 1) is drawn with
                            // DG(true), then DG(false).
                            if (iBufferIndex == 0)
                            {
                                if (series_loop.UG != null)
                                {
                                    m_rd.DG(true);
                                    m_rd.WI(series_loop.UG);
                                    m_rd.DG(false);
                                }
                            }
                            else
                            {
                                if (series_loop.VG != null)
                                {
                                    m_rd.DG(true);
                                    m_rd.WI(series_loop.VG);
                                    m_rd.DG(false);
                                }
                            }

                            // Stencil testing is switched off after each series so later drawing
                            // is not masked by this series's stencil.
                            m_rd.TD.SetRenderState(SDX_Direct3D9.RenderState.StencilEnable, false);
                        }
                    }
                }
            }
            // Every early return happens before culling is changed, so this restores the state set
            // at the first drawn series.
            m_rd.TD.SetRenderState(SDX_Direct3D9.RenderState.CullMode, SDX_Direct3D9.Cull.Counterclockwise);
        }

        /// <summary>
        /// Draws the fill data of one series for one buffer and pass. Pixel-rendered grid series
        /// draw their texture-based item (WKB or XKB) in pass 0. Other series call LK when the
        /// paired WG/XG data exists, otherwise WI on the fallback buffer. A buffer index other than
        /// 0 or 1 draws nothing.
        /// </summary>
        private void DrawIntensitySeriesData(Arction.WPF.LightningChartUltimate.SeriesXY.IntensitySeriesBase series, int iBufferIndex, int iPass, bool bPixelRendering)
        {
            if (iBufferIndex == 0)
            {
                if (iPass == 0)
                {
                    // A non-grid series with pixel rendering requested draws nothing in pass 0.
                    if (bPixelRendering)
                    {
                        if (series is Arction.WPF.LightningChartUltimate.SeriesXY.IntensityGridSeries)
                        {
                            Arction.WPF.LightningChartUltimate.SeriesXY.IntensityGridSeries gridSeries = (Arction.WPF.LightningChartUltimate.SeriesXY.IntensityGridSeries)series;
                            // Wrap and 0 are the values restored when the current sampler state
                            // cannot be read (UD false).
                            SDX_Direct3D9.TextureAddress eSamplerStateU = SDX_Direct3D9.TextureAddress.Wrap;
                            SDX_Direct3D9.TextureAddress eSamplerStateV = SDX_Direct3D9.TextureAddress.Wrap;
                            int iBorderColorDefaultValue = 0;
                            if (m_rd.UD == true)
                            {
                                eSamplerStateU = (SDX_Direct3D9.TextureAddress)m_rd.TD.GetSamplerState(0, SDX_Direct3D9.SamplerState.AddressU);
                                eSamplerStateV = (SDX_Direct3D9.TextureAddress)m_rd.TD.GetSamplerState(0, SDX_Direct3D9.SamplerState.AddressV);
                                iBorderColorDefaultValue = m_rd.TD.GetSamplerState(0, SDX_Direct3D9.SamplerState.BorderColor);
                            }
                            // Border addressing with border color 0 makes samples outside the
                            // texture read as zero instead of wrapping the opposite edge in.
                            m_rd.TD.SetSamplerState(0, SDX_Direct3D9.SamplerState.AddressU, SDX_Direct3D9.TextureAddress.Border);
                            m_rd.TD.SetSamplerState(0, SDX_Direct3D9.SamplerState.AddressV, SDX_Direct3D9.TextureAddress.Border);
                            m_rd.TD.SetSamplerState(0, SDX_Direct3D9.SamplerState.BorderColor, 0);
                            m_rd.WI(gridSeries.WKB);
                            // Restores sampler stage 0 so later texture draws are unaffected.
                            m_rd.TD.SetSamplerState(0, SDX_Direct3D9.SamplerState.AddressU, eSamplerStateU);
                            m_rd.TD.SetSamplerState(0, SDX_Direct3D9.SamplerState.AddressV, eSamplerStateV);
                            m_rd.TD.SetSamplerState(0, SDX_Direct3D9.SamplerState.BorderColor, iBorderColorDefaultValue);
                            return;
                        }
                    }
                    else
                    {
                        // LK is used when WG exists, with YG as its second argument; otherwise MG
                        // is drawn with WI.
                        if (series.WG != null)
                        {
                            m_rd.LK(series.WG, series.YG, series.m_staticSurfaceDrawDataType, series.DG);
                        }
                        else
                        {
                            m_rd.WI(series.MG);
                        }
                    }
                }
                else
                {
                    // Pass 1 pairs WG with AH when AH exists; otherwise OG is drawn.
                    if (series.AH != null)
                    {
                        m_rd.LK(series.WG, series.AH, series.m_staticSurfaceDrawDataType, series.DG);
                    }
                    else
                    {
                        m_rd.WI(series.OG);
                    }
                }
            }
            else if (iBufferIndex == 1)
            {
                // Buffer 1 mirrors buffer 0 using XKB, XG, ZG, BH, NG and PG.
                if (iPass == 0)
                {
                    if (bPixelRendering)
                    {
                        if (series is Arction.WPF.LightningChartUltimate.SeriesXY.IntensityGridSeries)
                        {
                            Arction.WPF.LightningChartUltimate.SeriesXY.IntensityGridSeries gridSeries = (Arction.WPF.LightningChartUltimate.SeriesXY.IntensityGridSeries)series;
                            SDX_Direct3D9.TextureAddress eSamplerStateU = SDX_Direct3D9.TextureAddress.Wrap;
                            SDX_Direct3D9.TextureAddress eSamplerStateV = SDX_Direct3D9.TextureAddress.Wrap;
                            int iBorderColorDefaultValue = 0;
                            if (m_rd.UD == true)
                            {
                                eSamplerStateU = (SDX_Direct3D9.TextureAddress)m_rd.TD.GetSamplerState(0, SDX_Direct3D9.SamplerState.AddressU);
                                eSamplerStateV = (SDX_Direct3D9.TextureAddress)m_rd.TD.GetSamplerState(0, SDX_Direct3D9.SamplerState.AddressV);
                                iBorderColorDefaultValue = m_rd.TD.GetSamplerState(0, SDX_Direct3D9.SamplerState.BorderColor);
                            }
                            m_rd.TD.SetSamplerState(0, SDX_Direct3D9.SamplerState.AddressU, SDX_Direct3D9.TextureAddress.Border);
                            m_rd.TD.SetSamplerState(0, SDX_Direct3D9.SamplerState.AddressV, SDX_Direct3D9.TextureAddress.Border);
                            m_rd.TD.SetSamplerState(0, SDX_Direct3D9.SamplerState.BorderColor, 0);
                            m_rd.WI(gridSeries.XKB);
                            m_rd.TD.SetSamplerState(0, SDX_Direct3D9.SamplerState.AddressU, eSamplerStateU);
                            m_rd.TD.SetSamplerState(0, SDX_Direct3D9.SamplerState.AddressV, eSamplerStateV);
                            m_rd.TD.SetSamplerState(0, SDX_Direct3D9.SamplerState.BorderColor, iBorderColorDefaultValue);
                            return;
                        }
                    }
                    else
                    {
                        if (series.XG != null)
                        {
                            m_rd.LK(series.XG, series.ZG, series.m_staticSurfaceDrawDataType, series.DG);
                        }
                        else
                        {
                            m_rd.WI(series.NG);
                        }
                    }
                }
                else
                {
                    if (series.BH != null)
                    {
                        m_rd.LK(series.XG, series.BH, series.m_staticSurfaceDrawDataType, series.DG);
                    }
                    else
                    {
                        m_rd.WI(series.PG);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true at the first visible event marker of the series, and false for an empty
        /// list or when none is visible.
        /// </summary>
        private bool HasVisibleEventMarkers(Arction.WPF.LightningChartUltimate.SeriesXY.PointLineSeriesBase series)
        {
            int seriesEventMarkerCount = series.m_listSeriesEventMarkers.Count;
            for (int iSerieEventMarker = 0; iSerieEventMarker < seriesEventMarkerCount; iSerieEventMarker++)
            {
                if (series.m_listSeriesEventMarkers[iSerieEventMarker].m_bVisible == true)
                    return true;
            }
            return false;
        }
        #endregion

    }
}
