/*
 * Draws the bar series that belong to one X axis, handling each Y axis in turn. For each Y axis it
 * first collects the visible series that are bound to both axes and have values. It then builds
 * the slot groups and bar layout through dmwpm, dmwpl and dmwpk, and draws in two passes: first
 * the shadows of every series, then each series' bars followed by its value labels. Labels aligned
 * to a bar side when bars are not stacked are queued in parallel lists and drawn after all series
 * on that Y axis. The renderer clip rectangle and stencil are changed many times, and each change
 * is restored or disabled within the step that made it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media.Media3D;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// LightningChart chart control.
    /// </summary>
    public sealed partial class LightningChart : System.Windows.Controls.ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        /// <summary>
        /// Lays out and draws the bars for axisX. When resetRects is true, each accepted series has
        /// its rectangle lists cleared before layout. A non-null viewRange replaces the axis
        /// minimum and maximum used for stencils, and its jrdul rectangle replaces the horizontal
        /// limits used to hide labels.
        /// </summary>
        void dmwyt(Arction.Wpf.Charting.Axes.AxisX axisX, RectangleRD graphRect, bool resetRects, fxplx viewRange = null)
        {
            // This starting value is never read: GetGraphSegmentTopAndHeight overwrites it for
            // each Y axis before any use.
            float fYAxisTop = (float)graphRect.Left;
            double minimum = axisX.m_dMinimum;
            double maximum = axisX.m_dMaximum;
            // These bounds only feed dmwuo when stencil draw data is built. Layout itself goes
            // through dmwpk with viewRange.
            if (viewRange != null) { minimum = viewRange.jrdug; maximum = viewRange.jrduh; }
            // Layered is the default when no axis layout object exists. Only Stacked and Segmented
            // turn on the per-segment clipping used further down.
            YAxesLayout yAxesLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
            {
                yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
            }
            // A null Y axis list counts as zero axes, so nothing is drawn.
            int yAxisCount = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
            // Grouping, layout, shadows, bars and labels are all rebuilt separately for each Y
            // axis.
            for (int i = 0; i < yAxisCount; i++)
            {
                Arction.Wpf.Charting.Axes.AxisY axisy = m_viewXY.m_listYAxes[i];
                List<Arction.Wpf.Charting.SeriesXY.BarSeries> listBarSeries = new List<Arction.Wpf.Charting.SeriesXY.BarSeries>();
                axisy.GetGraphSegmentTopAndHeight(out fYAxisTop, out var fYAxisHeight);
                int maxValueCount = 0;
                // Screen position of X value 0 on axisX, passed to dmwpk together with the layout
                // results.
                float fAxisPos = axisX.cuike(0.0, false, null);
                // Declared once per Y axis and handed by reference to ompas for each accepted
                // series.
                bool skipSeries = false;
                int barSeriesCount = m_viewXY.m_listBarSeries != null ? m_viewXY.m_listBarSeries.Count : 0;
                for (int j = 0; j < barSeriesCount; j++)
                {
                    Arction.Wpf.Charting.SeriesXY.BarSeries barSeries = m_viewXY.m_listBarSeries[j];
                    // Hidden series take no slot and do not count toward maxValueCount.
                    if (!barSeries.m_bVisible)
                    {
                        continue;
                    }
                    // yvwgk runs before the X axis check, so it also runs for visible series bound
                    // to other X axes.
                    barSeries.yvwgk(m_viewXY);
                    // A failed tfaei check aborts the whole draw with an InvalidAxisIndexForSeries
                    // ChartException.
                    if (!m_viewXY.tfaei(barSeries))
                    {
                        throw new Arction.Wpf.Charting.ChartException(this, Arction.Wpf.Charting.MessageType.InvalidAxisIndexForSeries, fxpqt.yfrbm(6670), false);
                    }
                    // Series on another X axis are skipped here, so the tfaej check below applies
                    // only to series on this X axis.
                    if (barSeries.cjklr != axisX)
                    {
                        continue;
                    }
                    if (!m_viewXY.tfaej(barSeries))
                    {
                        throw new Arction.Wpf.Charting.ChartException(this, Arction.Wpf.Charting.MessageType.InvalidAxisIndexForSeries, fxpqt.yfrbm(6848), false);
                    }
                    // Series bound to another Y axis, or with no values array, are left for their
                    // own axis pass.
                    if (barSeries.cjkls != axisy || barSeries.m_aValues == null)
                    {
                        continue;
                    }
                    // ompas may set skipSeries, which drops the series before it is added to the
                    // list.
                    barSeries.ompas(ref skipSeries);
                    if (skipSeries)
                    {
                        continue;
                    }
                    listBarSeries.Add(barSeries);
                    // On reset, rigre gets the graph rectangle, and the bar rectangle list and
                    // bar-to-value index list are emptied so layout can refill them.
                    if (resetRects)
                    {
                        barSeries.rigre(graphRect);
                        if (barSeries.cjlaj != null)
                        {
                            barSeries.cjlaj.wfikf.Clear();
                            barSeries.cjlaj.wfiki.Clear();
                        }
                    }
                    // maxValueCount ends as the longest values array among accepted series. For
                    // example, lengths 3 and 5 give 5.
                    int valueCount = barSeries.m_aValues.Length;
                    if (valueCount > maxValueCount)
                    {
                        maxValueCount = valueCount;
                    }
                }
                // dmwpm fills groups and returns the slot count. Both are needed by dmwpl and
                // dmwpk, so this call must come first.
                List<fxplg> groups = new List<fxplg>();
                int slotCount = dmwpm(listBarSeries, maxValueCount, ref groups);
                axisy.cjmbb = groups;
                // Bottom pixel of the graph area: wtefq minus the XY view's bottom margin, given
                // to dmwpl.
                int graphBottom = wtefq - m_viewXY.m_iMarginBottom;
                int layoutPos = dmwpl(axisy, slotCount, groups, graphBottom);
                dmwpk(axisX, axisy, slotCount, fAxisPos, groups, layoutPos, viewRange);
                // The X axis keeps the first and last group of this Y axis pass. Both are null
                // when no group was built.
                axisX.cjlzk = null;
                axisX.cjlzl = null;
                if (groups.Count > 0)
                {
                    axisX.cjlzk = groups[0];
                    axisX.cjlzl = groups[groups.Count - 1];
                }
                // These bounds cull shadow rectangles and, for the vertical test, hide labels that
                // fall fully outside.
                float clipLeft = graphRect.Left;
                float clipRight = graphRect.Right;
                float clipTop = graphRect.Top;
                float clipBottom = graphRect.Bottom;
                int seriesCount = listBarSeries.Count;
                // First pass: every shadow of this Y axis is drawn before any bar, so later bars
                // cover earlier shadows.
                for (int k = 0; k < seriesCount; k++)
                {
                    Arction.Wpf.Charting.SeriesXY.BarSeries shadowSeries = listBarSeries[k];
                    shadowSeries.rigre(graphRect);
                    if (shadowSeries.cjlaj == null)
                    {
                        return;
                    }
                    int rectCount = shadowSeries.cjlaj.wfikf.Count;
                    // Each series uses the segment top and height of its own Y axis for stencils
                    // and segment clipping.
                    shadowSeries.cjkls.GetGraphSegmentTopAndHeight(out fYAxisTop, out fYAxisHeight);
                    Arction.RenderingEngine.DrawData rdStencil = null;
                    // A stencil is built with dmwuo only when cjljn is set. Otherwise cjljo is
                    // cleared.
                    bool hasStencil = shadowSeries.cjljn != null;
                    if (hasStencil)
                    {
                        rdStencil = dmwuo(shadowSeries, minimum, maximum, fYAxisTop, fYAxisHeight);
                    }
                    else
                    {
                        shadowSeries.cjljo = null;
                    }
                    if (shadowSeries.m_shadow.m_bVisible)
                    {
                        // The current clip rectangle is saved here and restored after the shadow
                        // draw.
                        RectangleRD clipRect = m_rd.GetClipRect();
                        m_rd.SetClipRect(graphRect);
                        // One shadow rectangle per bar keeps indices aligned with the bar list.
                        // Culled entries get width 0 instead of being removed.
                        RectangleRD[] shadowRects = new RectangleRD[rectCount];
                        for (int r = 0; r < rectCount; r++)
                        {
                            RectangleRD barRect = shadowSeries.cjlaj.wfikf[r];
                            // Keeps a shadow when the span covering both the bar and its offset
                            // copy overlaps the clip bounds on both axes. Example: bar Left 10,
                            // Right 20, offset X −15, clipLeft 8: max(5, 20) = 20 ≥ 8 passes.
                            if (Math.Max(barRect.Right + shadowSeries.m_shadow.m_offset.m_iX, barRect.Right) >= clipLeft && clipRight >= Math.Min(barRect.Left, barRect.Left + shadowSeries.m_shadow.m_offset.m_iX) && Math.Max(barRect.Bottom, barRect.Bottom + shadowSeries.m_shadow.m_offset.m_iY) >= clipTop && clipBottom >= Math.Min(barRect.Top, barRect.Top + shadowSeries.m_shadow.m_offset.m_iY))
                            {
                                shadowRects[r].X = barRect.X + shadowSeries.m_shadow.m_offset.m_iX;
                                shadowRects[r].Y = barRect.Y + shadowSeries.m_shadow.m_offset.m_iY;
                                shadowRects[r].Width = barRect.Width;
                                shadowRects[r].Height = barRect.Height;
                            }
                            else
                            {
                                shadowRects[r].Width = 0f;
                            }
                        }
                        // The previous shadow draw data is disposed before it is replaced, so
                        // every frame builds a new one.
                        Arction.RenderingEngine.DrawData.Dispose(shadowSeries.cjlai);
                        // The shadow color is used for fill, border and the last color argument
                        // alike.
                        shadowSeries.cjlai = m_rd.MakeRectListDrawData(shadowRects, shadowSeries.m_shadow.cjkkl, shadowSeries.m_shadow.cjkkl, Direction.Left, 0f, shadowSeries.m_shadow.cjkkl);
                        // With segment limiting on in a Stacked or Segmented layout, drawing is
                        // clipped to this series' Y segment band intersected with the graph.
                        if (shadowSeries.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
                        {
                            RectangleRD segmentRect = new RectangleRD(graphRect.Left, fYAxisTop, graphRect.Width, fYAxisHeight);
                            segmentRect.Intersect(graphRect);
                            m_rd.SetClipRect(segmentRect);
                            if (hasStencil)
                            {
                                // Draws the clip rectangle into the stencil, then clears the
                                // series stencil shape from it before the shadow is drawn.
                                Arction.RenderingEngine.DrawData segmentStencil = m_rd.MakeRectListDrawData(new RectangleRD[1] { segmentRect }, ColorRD.White, ColorRD.White, Direction.Left, 0f, ColorRD.White);
                                m_rd.DrawDataAsStencil(segmentStencil);
                                m_rd.ClearDataFromStencil(rdStencil);
                                Arction.RenderingEngine.DrawData.Dispose(segmentStencil);
                            }
                        }
                        else
                        {
                            m_rd.SetClipRect(graphRect);
                            if (hasStencil)
                            {
                                Arction.RenderingEngine.DrawData graphStencil = m_rd.MakeRectListDrawData(new RectangleRD[1] { graphRect }, ColorRD.White, ColorRD.White, Direction.Left, 0f, ColorRD.White);
                                m_rd.DrawDataAsStencil(graphStencil);
                                m_rd.ClearDataFromStencil(rdStencil);
                                Arction.RenderingEngine.DrawData.Dispose(graphStencil);
                            }
                        }
                        m_rd.DrawWithDrawData(shadowSeries.cjlai);
                        m_rd.SetClipRect(clipRect);
                    }
                    else
                    {
                        // With the shadow hidden, no shadow draw data is kept for the series.
                        shadowSeries.cjlai = null;
                    }
                    if (hasStencil)
                    {
                        // The stencil is turned off per series, so one series' stencil never
                        // affects the next.
                        m_rd.DisableStencil();
                    }
                    Arction.RenderingEngine.DrawData.Dispose(rdStencil);
                }
                // These five lists are parallel: entry p of each describes the same deferred
                // label.
                List<List<BatchTextDrawItem>> pendingTexts = new List<List<BatchTextDrawItem>>();
                List<Arction.Wpf.Charting.SeriesXY.BarSeries> pendingSeries = new List<Arction.Wpf.Charting.SeriesXY.BarSeries>();
                List<RectangleRD> pendingRects = new List<RectangleRD>();
                List<RectangleRD> pendingClipRects = new List<RectangleRD>();
                List<bool> pendingUnclipped = new List<bool>();
                // Second pass: each series draws its bars and then its labels, before the next
                // series starts.
                for (int l = 0; l < seriesCount; l++)
                {
                    Arction.Wpf.Charting.SeriesXY.BarSeries drawSeries = listBarSeries[l];
                    drawSeries.cjkls.GetGraphSegmentTopAndHeight(out var segmentTop, out fYAxisHeight);
                    Arction.RenderingEngine.DrawData seriesStencil = null;
                    bool useStencil = drawSeries.cjljn != null;
                    if (useStencil)
                    {
                        seriesStencil = dmwuo(drawSeries, minimum, maximum, segmentTop, fYAxisHeight);
                    }
                    else
                    {
                        drawSeries.cjljo = null;
                    }
                    // Saved before any clip change for this series and restored once its labels
                    // are done.
                    RectangleRD oldClipRect = m_rd.GetClipRect();
                    bool highlighted = drawSeries.IsHighlighted();
                    if (highlighted)
                    {
                        // When highlighted, the border color object cjklw is blended 50 with
                        // black.
                        drawSeries.cjklw.CalculateGradient(ColorRD.Black, 50.0);
                    }
                    // The highlight state found in this frame is stored on the series as cjkks.
                    drawSeries.cjkks = highlighted;
                    int barCount = drawSeries.cjlaj.wfikf.Count;
                    if (0 < barCount)
                    {
                        ColorRD bitmapColor = ColorRD.White;
                        // For bitmap fills, the texture is created only when the handle is
                        // negative or the renderer reports it disposed. Otherwise the existing
                        // texture is reused.
                        if (drawSeries.m_fill.m_enumStyle == RectFillStyle.Bitmap || drawSeries.m_fill.m_enumStyle == RectFillStyle.ColorOverBitmap)
                        {
                            if (drawSeries.m_fill.m_bitmapFill != null)
                            {
                                bitmapColor = drawSeries.m_fill.m_bitmapFill.cjkjz;
                                if (drawSeries.m_fill.m_bitmapFill.m_image != null)
                                {
                                    if (drawSeries.m_fill.m_bitmapFill.cjkkd < 0 || m_rd.IsTextureDisposed(drawSeries.m_fill.m_bitmapFill.cjkkd))
                                    {
                                        drawSeries.m_fill.m_bitmapFill.cjkkd = m_rd.CreateTexture(drawSeries.m_fill.m_bitmapFill.cjkke, drawSeries.m_fill.m_bitmapFill.m_iImageAlpha);
                                    }
                                }
                            }
                        }
                        // Grows the per-bar fill list with copies of the series fill from
                        // Fill.ctbrg until there is one per bar rectangle.
                        while (drawSeries.cjlaj.wfikh.Count < barCount)
                        {
                            drawSeries.cjlaj.wfikh.Add(Fill.ctbrg(drawSeries.m_fill, true));
                        }
                        // When there are more fills than bar rectangles, rigrf is given the
                        // rectangle count and the excess count.
                        if (drawSeries.cjlaj.wfikh.Count > drawSeries.cjlaj.wfikf.Count)
                        {
                            for (int m = drawSeries.cjlaj.wfikf.Count; m < drawSeries.cjlaj.wfikh.Count; m++)
                            {
                                drawSeries.rigrf(drawSeries.cjlaj.wfikf.Count, drawSeries.cjlaj.wfikh.Count - drawSeries.cjlaj.wfikf.Count);
                            }
                        }
                        int fillCount = drawSeries.cjlaj.wfikh.Count;
                        // The base colors are captured so highlight tinting of the per-bar fills
                        // can be undone after drawing.
                        ColorRD fillColor = drawSeries.m_fill.cjkkl;
                        ColorRD fillColorSecondary = drawSeries.m_fill.cjkkp;
                        GradientFill gradientType = drawSeries.m_fill.m_enumGradientFillType;
                        if (highlighted)
                        {
                            // Blink increments the frame counter wtefo and blends every bar fill
                            // 50 toward wteew. Simple blends toward a color from DefaultColors
                            // instead.
                            if (drawSeries.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                wtefo++;
                                for (int f = 0; f < fillCount; f++)
                                {
                                    drawSeries.cjlaj.wfikh[f].cjkkl = fillColor.CalculateGradient(wteew, 50.0);
                                    drawSeries.cjlaj.wfikh[f].cjkkp = fillColorSecondary.CalculateGradient(wteew, 50.0);
                                    if (drawSeries.m_fill.m_enumStyle == RectFillStyle.Bitmap || drawSeries.m_fill.m_enumStyle == RectFillStyle.ColorOverBitmap)
                                    {
                                        drawSeries.cjlaj.wfikh[f].m_bitmapFill.cjkjz = bitmapColor.CalculateGradient(wteew, 50.0);
                                    }
                                    // The gradient type is copied again so every per-bar fill
                                    // matches the series setting.
                                    drawSeries.cjlaj.wfikh[f].m_enumGradientFillType = gradientType;
                                }
                            }
                            else if (drawSeries.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                for (int f = 0; f < fillCount; f++)
                                {
                                    drawSeries.cjlaj.wfikh[f].cjkkl = fillColor.CalculateGradient(ExtensionsClass.qiqsc(DefaultColors.gwssh), 50.0);
                                    drawSeries.cjlaj.wfikh[f].cjkkp = fillColorSecondary.CalculateGradient(ExtensionsClass.qiqsc(DefaultColors.gwssh), 50.0);
                                    if (drawSeries.m_fill.m_enumStyle == RectFillStyle.Bitmap || drawSeries.m_fill.m_enumStyle == RectFillStyle.ColorOverBitmap)
                                    {
                                        drawSeries.cjlaj.wfikh[f].m_bitmapFill.cjkjz = bitmapColor.CalculateGradient(ExtensionsClass.qiqsc(DefaultColors.gwssh), 50.0);
                                    }
                                    drawSeries.cjlaj.wfikh[f].m_enumGradientFillType = gradientType;
                                }
                            }
                        }
                        m_rd.SetClipRect(graphRect);
                        // Segment limiting again needs both the series flag and a Stacked or
                        // Segmented layout.
                        if (drawSeries.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
                        {
                            RectangleRD segmentRect = new RectangleRD(graphRect.Left, segmentTop, graphRect.Width, fYAxisHeight);
                            segmentRect.Intersect(graphRect);
                            m_rd.SetClipRect(segmentRect);
                            if (useStencil)
                            {
                                // The stencil is cleared, the bar rectangles including border
                                // width are drawn into it, and the series stencil shape is then
                                // removed before the bars draw.
                                m_rd.ClearStencil(wteif, 0);
                                Arction.RenderingEngine.DrawData barStencil = m_rd.MakeRectListDrawData(drawSeries.cjlaj.wfikf.ToArray(), ColorRD.White, ColorRD.White, Direction.Left, (float)drawSeries.m_dBorderWidth, ColorRD.White);
                                m_rd.DrawDataAsStencil(barStencil);
                                m_rd.ClearDataFromStencil(seriesStencil);
                                Arction.RenderingEngine.DrawData.Dispose(barStencil);
                            }
                        }
                        else
                        {
                            m_rd.SetClipRect(graphRect);
                            if (useStencil)
                            {
                                m_rd.ClearStencil(wteif, 0);
                                Arction.RenderingEngine.DrawData barStencil = m_rd.MakeRectListDrawData(drawSeries.cjlaj.wfikf.ToArray(), ColorRD.White, ColorRD.White, Direction.Left, (float)drawSeries.m_dBorderWidth, ColorRD.White);
                                m_rd.DrawDataAsStencil(barStencil);
                                m_rd.ClearDataFromStencil(seriesStencil);
                                Arction.RenderingEngine.DrawData.Dispose(barStencil);
                            }
                        }
                        // dmwyn draws the bars using the per-bar fills and the border color from
                        // cjklw.
                        dmwyn(drawSeries.cjlaj.wfikf, drawSeries.cjlaj.wfikh, 0.0, (float)drawSeries.m_dBorderWidth, drawSeries.cjklw, useStencil);
                        if (useStencil)
                        {
                            m_rd.DisableStencil();
                        }
                        // Puts back the captured colors, so highlight tinting lasts only for this
                        // frame's draw.
                        if (highlighted)
                        {
                            drawSeries.m_fill.cjkkl = fillColor;
                            drawSeries.m_fill.cjkkp = fillColorSecondary;
                            for (int f = 0; f < fillCount; f++)
                            {
                                drawSeries.cjlaj.wfikh[f].cjkkl = fillColor;
                                drawSeries.cjlaj.wfikh[f].cjkkp = fillColorSecondary;
                                drawSeries.cjlaj.wfikh[f].m_bitmapFill.cjkjz = bitmapColor;
                            }
                        }
                    }
                    // The series stencil is released after the bars. Labels below never use it.
                    Arction.RenderingEngine.DrawData.Dispose(seriesStencil);
                    for (int idx = 0; idx < barCount; idx++)
                    {
                        RectangleRD barRect = drawSeries.cjlaj.wfikf[idx];
                        // wfiki maps a bar to its value index. A negative entry means the bar
                        // index is also the value index.
                        int valueIndex = drawSeries.cjlaj.wfiki[idx];
                        if (valueIndex < 0)
                        {
                            valueIndex = idx;
                        }
                        // No label when labels are hidden or the value text is null or empty.
                        if (!drawSeries.m_labelStyle.m_bVisible || drawSeries.m_aValues[valueIndex].Text == null || drawSeries.m_aValues[valueIndex].Text.Length <= 0)
                        {
                            continue;
                        }
                        double value = drawSeries.m_aValues[valueIndex].Value;
                        Alignment halign = Alignment.Center;
                        Alignment valign = Alignment.Center;
                        int xPos = 0;
                        float yPos = 0f;
                        bool unclipped = false;
                        // Vertical anchor. Example for BarTop, outside, with an outer border: bar
                        // Y 100, distance 5, border width 2 gives yPos 93, aligned Near so the
                        // label sits above the bar.
                        switch (drawSeries.m_labelStyle.m_enumVertAlign)
                        {
                            case BarsTitleVerticalAlign.BarTop:
                                yPos = MathRoutines.RoundToInt(barRect.Y);
                                if (drawSeries.m_labelStyle.m_bOutside)
                                {
                                    valign = Alignment.Near;
                                    yPos -= drawSeries.m_labelStyle.m_iDistance;
                                    if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        yPos -= (float)drawSeries.m_labelStyle.m_border.m_dWidth;
                                    }
                                }
                                else
                                {
                                    valign = Alignment.Far;
                                    yPos += drawSeries.m_labelStyle.m_iDistance;
                                    if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        yPos += (float)drawSeries.m_labelStyle.m_border.m_dWidth;
                                    }
                                }
                                break;
                            case BarsTitleVerticalAlign.BarCenter:
                                // Centered labels ignore distance and border width.
                                yPos = MathRoutines.RoundToInt(barRect.Y + barRect.Height / 2f);
                                valign = Alignment.Center;
                                break;
                            case BarsTitleVerticalAlign.BarBottom:
                                yPos = MathRoutines.RoundToInt(barRect.Y + barRect.Height);
                                if (drawSeries.m_labelStyle.m_bOutside)
                                {
                                    valign = Alignment.Far;
                                    yPos += drawSeries.m_labelStyle.m_iDistance;
                                    if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        yPos += (float)drawSeries.m_labelStyle.m_border.m_dWidth;
                                    }
                                }
                                else
                                {
                                    valign = Alignment.Near;
                                    yPos -= drawSeries.m_labelStyle.m_iDistance;
                                    if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        yPos -= (float)drawSeries.m_labelStyle.m_border.m_dWidth;
                                    }
                                }
                                break;
                            // Segment anchors use the Y axis segment instead of the bar. They are
                            // marked unclipped so the label can sit outside the graph clip.
                            case BarsTitleVerticalAlign.StackSegmentTop:
                                unclipped = true;
                                yPos = segmentTop;
                                if (drawSeries.m_labelStyle.m_bOutside)
                                {
                                    valign = Alignment.Near;
                                    yPos -= drawSeries.m_labelStyle.m_iDistance;
                                    if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        yPos -= (float)drawSeries.m_labelStyle.m_border.m_dWidth;
                                    }
                                }
                                else
                                {
                                    valign = Alignment.Far;
                                    yPos += drawSeries.m_labelStyle.m_iDistance;
                                    if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        yPos += (float)drawSeries.m_labelStyle.m_border.m_dWidth;
                                    }
                                }
                                break;
                            case BarsTitleVerticalAlign.StackSegmentBottom:
                                unclipped = true;
                                yPos = segmentTop + fYAxisHeight;
                                if (drawSeries.m_labelStyle.m_bOutside)
                                {
                                    valign = Alignment.Far;
                                    yPos += drawSeries.m_labelStyle.m_iDistance;
                                    if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        yPos += (float)drawSeries.m_labelStyle.m_border.m_dWidth;
                                    }
                                }
                                else
                                {
                                    valign = Alignment.Near;
                                    yPos -= drawSeries.m_labelStyle.m_iDistance;
                                    if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        yPos -= (float)drawSeries.m_labelStyle.m_border.m_dWidth;
                                    }
                                }
                                break;
                        }
                        bool deferred = false;
                        // Horizontal anchor. BarCenter centers on the bar. Any other alignment
                        // picks a left or right bar edge.
                        switch (drawSeries.m_labelStyle.m_enumHorizAlign)
                        {
                            case BarsTitleHorizontalAlign.BarCenter:
                                xPos = MathRoutines.RoundToInt(barRect.X + barRect.Width / 2f);
                                halign = Alignment.Center;
                                break;
                            default:
                                {
                                    bool alignLeftEdge = false;
                                    // In stacked mode the edge depends on the alignment, axis
                                    // reversal and the value's sign. Example: BarLeft, X axis not
                                    // reversed, value −3 gives no match, so the right edge is
                                    // used.
                                    if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Stack)
                                    {
                                        alignLeftEdge = (drawSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft && !drawSeries.cjklr.m_bReversed && 0.0 <= value) || (drawSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft && drawSeries.cjklr.m_bReversed && value < 0.0) || (drawSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight && drawSeries.cjklr.m_bReversed && 0.0 <= value) || (drawSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight && !drawSeries.cjklr.m_bReversed && value < 0.0);
                                    }
                                    else
                                    {
                                        // Without stacking the value's sign is ignored, and these
                                        // labels are deferred until all series on the axis have
                                        // drawn their bars.
                                        alignLeftEdge = (drawSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft && !drawSeries.cjklr.m_bReversed) || (drawSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight && drawSeries.cjklr.m_bReversed);
                                        deferred = true;
                                    }
                                    // Outside labels are pushed away from the edge and inside
                                    // labels are pulled in, by the distance plus the width of an
                                    // outer border, truncated to int.
                                    if (alignLeftEdge)
                                    {
                                        xPos = MathRoutines.RoundToInt(barRect.X);
                                        if (drawSeries.m_labelStyle.m_bOutside)
                                        {
                                            halign = Alignment.Near;
                                            xPos -= drawSeries.m_labelStyle.m_iDistance;
                                            if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                            {
                                                xPos -= (int)drawSeries.m_labelStyle.m_border.m_dWidth;
                                            }
                                        }
                                        else
                                        {
                                            halign = Alignment.Far;
                                            xPos += drawSeries.m_labelStyle.m_iDistance;
                                            if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                            {
                                                xPos += (int)drawSeries.m_labelStyle.m_border.m_dWidth;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        xPos = MathRoutines.RoundToInt(barRect.X + barRect.Width);
                                        if (drawSeries.m_labelStyle.m_bOutside)
                                        {
                                            halign = Alignment.Far;
                                            xPos += drawSeries.m_labelStyle.m_iDistance;
                                            if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                            {
                                                xPos += (int)drawSeries.m_labelStyle.m_border.m_dWidth;
                                            }
                                        }
                                        else
                                        {
                                            halign = Alignment.Near;
                                            xPos -= drawSeries.m_labelStyle.m_iDistance;
                                            if (drawSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                            {
                                                xPos -= (int)drawSeries.m_labelStyle.m_border.m_dWidth;
                                            }
                                        }
                                    }
                                    break;
                                }
                        }
                        // The user offset is applied last, after the alignment and distance
                        // adjustments.
                        xPos += drawSeries.m_labelStyle.m_offset.m_iX;
                        yPos += drawSeries.m_labelStyle.m_offset.m_iY;
                        RectangleRD savedClipRect = RectangleRD.Empty;
                        // Unclipped labels save the current clip and set RectangleRD.Empty as the
                        // clip. The saved value is restored after this label is drawn.
                        if (unclipped)
                        {
                            savedClipRect = m_rd.GetClipRect();
                            m_rd.SetClipRect(RectangleRD.Empty);
                        }
                        else
                        {
                            m_rd.SetClipRect(graphRect);
                        }
                        List<BatchTextDrawItem> textItems = new List<BatchTextDrawItem>();
                        SharedFont font = drawSeries.m_labelStyle.cjkkm;
                        // The text size is cached on the value item. wtejf measures it again only
                        // when the cached rectangle is empty or the font size has changed.
                        if (!(drawSeries.m_aValues[valueIndex].nrtbs != RectangleRD.Empty) || !(drawSeries.m_aValues[valueIndex].nrtbt == font.Size))
                        {
                            drawSeries.m_aValues[valueIndex].nrtbs = wtejf(drawSeries.m_aValues[valueIndex].Text, font);
                            drawSeries.m_aValues[valueIndex].nrtbt = font.Size;
                        }
                        RectangleRD textRect = drawSeries.m_aValues[valueIndex].nrtbs;
                        BatchTextDrawItem item = new BatchTextDrawItem(drawSeries, null, drawSeries.m_aValues[valueIndex].Text, new PointFloat(xPos, yPos), font, drawSeries.m_labelStyle.cjkkl, halign, valign, drawSeries.m_labelStyle.m_dAngle, ref textRect);
                        // dmwph returns the label center. The bounding rectangle is the measured
                        // text size centered on that point.
                        PointFloat labelCenter = dmwph(item, wtejf);
                        RectangleRD labelRect = new RectangleRD(labelCenter.X - textRect.Width / 2f, labelCenter.Y - textRect.Height / 2f, textRect.Width, textRect.Height);
                        // Horizontal limits are the chart's wtefr and the left margin, or the
                        // viewRange jrdul rectangle when one is given.
                        float rightLimit = wtefr;
                        float leftLimit = m_viewXY.m_iMarginLeft;
                        if (viewRange != null) { leftLimit = viewRange.jrdul.Left; rightLimit = viewRange.jrdul.Right; }
                        bool hidden = false;
                        // A label is hidden when its rectangle lies past a limit. In the reversed
                        // case the left-limit test uses the rectangle's right edge instead of its
                        // left edge.
                        hidden = (axisX.m_bReversed ? (labelRect.Right < 0f || rightLimit < labelRect.Left || labelRect.Right < leftLimit || labelRect.Bottom < clipTop || clipBottom < labelRect.Top) : (labelRect.Right < 0f || rightLimit < labelRect.Left || labelRect.Left < leftLimit || labelRect.Bottom < clipTop || clipBottom < labelRect.Top));
                        if (hidden)
                        {
                            continue;
                        }
                        // Deferred labels store their series, rectangle, saved clip and unclipped
                        // flag, and are drawn after the loop.
                        if (deferred)
                        {
                            pendingSeries.Add(drawSeries);
                            pendingRects.Add(labelRect);
                            pendingClipRects.Add(savedClipRect);
                            pendingUnclipped.Add(unclipped);
                        }
                        else
                        {
                            // In segment mode the label background is clipped to the segment band
                            // intersected with the label rectangle. Otherwise it is clipped to the
                            // graph.
                            if (drawSeries.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
                            {
                                RectangleRD labelClip = new RectangleRD(graphRect.Left, segmentTop, graphRect.Width, fYAxisHeight);
                                labelClip.Intersect(labelRect);
                                m_rd.SetClipRect(labelClip);
                            }
                            else
                            {
                                m_rd.SetClipRect(graphRect);
                            }
                            // dmwvx draws the label's fill and border, with the inside/outside
                            // state passed as the negation of m_bOutside.
                            dmwvx(labelRect, new PointFloat(0.5f, 0.5f), drawSeries.m_labelStyle.m_fill, !drawSeries.m_labelStyle.m_bOutside, m_viewXY.cjkrp, drawSeries.m_labelStyle.m_dAngle, drawSeries.m_labelStyle.m_border.m_style, (float)drawSeries.m_labelStyle.m_border.m_dWidth, drawSeries.m_labelStyle.m_border.cjkkf, drawSeries.m_labelStyle.m_border.cjkkg, false);
                        }
                        // Shadow text items are added before the label itself, so the label text
                        // draws over its shadow.
                        if (drawSeries.m_labelStyle.m_shadow != null)
                        {
                            textItems.AddRange(drawSeries.m_labelStyle.m_shadow.gwxpa(item));
                        }
                        textItems.Add(item);
                        if (deferred)
                        {
                            pendingTexts.Add(textItems);
                        }
                        else
                        {
                            // Text uses a wider clip than the background: the segment band
                            // intersected with the graph, or the graph alone.
                            if (drawSeries.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
                            {
                                RectangleRD textClip = new RectangleRD(graphRect.Left, segmentTop, graphRect.Width, fYAxisHeight);
                                textClip.Intersect(graphRect);
                                m_rd.SetClipRect(textClip);
                            }
                            else
                            {
                                m_rd.SetClipRect(graphRect);
                            }
                            m_rd.DrawRotatedStringBatch(textItems, false);
                        }
                        // Restores the clip saved for an unclipped label so the next label starts
                        // from it.
                        if (unclipped)
                        {
                            m_rd.SetClipRect(savedClipRect);
                        }
                    }
                    // Restores the clip that was active before this series was drawn.
                    m_rd.SetClipRect(oldClipRect);
                }
                // Deferred labels are drawn only after every series on this Y axis has its bars,
                // so bars drawn later never cover them.
                if (0 < pendingSeries.Count)
                {
                    int pendingCount = pendingSeries.Count;
                    for (int p = 0; p < pendingCount; p++)
                    {
                        Arction.Wpf.Charting.SeriesXY.BarSeries pendingBarSeries = pendingSeries[p];
                        RectangleRD pendingRect = pendingRects[p];
                        List<BatchTextDrawItem> pendingItems = pendingTexts[p];
                        bool restoreClip = pendingUnclipped[p];
                        RectangleRD pendingClipRect = pendingClipRects[p];
                        // Segment mode here uses fYAxisTop and fYAxisHeight as they stand after
                        // the series loops, not values taken from each label's own series.
                        if (pendingBarSeries.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
                        {
                            RectangleRD labelClip = new RectangleRD(graphRect.Left, fYAxisTop, graphRect.Width, fYAxisHeight);
                            labelClip.Intersect(pendingRect);
                            m_rd.SetClipRect(labelClip);
                        }
                        else
                        {
                            // Without segment limiting the background is clipped to exactly the
                            // label rectangle.
                            m_rd.SetClipRect(pendingRect);
                        }
                        dmwvx(pendingRect, new PointFloat(0.5f, 0.5f), pendingBarSeries.m_labelStyle.m_fill, !pendingBarSeries.m_labelStyle.m_bOutside, m_viewXY.cjkrp, pendingBarSeries.m_labelStyle.m_dAngle, pendingBarSeries.m_labelStyle.m_border.m_style, (float)pendingBarSeries.m_labelStyle.m_border.m_dWidth, pendingBarSeries.m_labelStyle.m_border.cjkkf, pendingBarSeries.m_labelStyle.m_border.cjkkg, false);
                        if (pendingBarSeries.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
                        {
                            RectangleRD textClip = new RectangleRD(graphRect.Left, fYAxisTop, graphRect.Width, fYAxisHeight);
                            textClip.Intersect(graphRect);
                            m_rd.SetClipRect(textClip);
                        }
                        else
                        {
                            m_rd.SetClipRect(graphRect);
                        }
                        // The text batch holds any shadow items followed by the label, drawn in
                        // one call.
                        m_rd.DrawRotatedStringBatch(pendingItems, false);
                        // Unclipped labels restore the clip they saved when they were queued.
                        if (restoreClip)
                        {
                            m_rd.SetClipRect(pendingClipRect);
                        }
                    }
                }
            }

        }
    }
}
