/*
 * Draws the bar series of one X axis, one group per Y axis. For each Y axis, DMD collects the
 * visible bar series tied to both axes and lets WBD, SBD and RBD lay out the bar ranges, which are
 * then stored on the Y axis. It then runs three passes over that list: shadows for every series,
 * then each series' bars followed by its value labels. Labels of stacked bars are queued in
 * parallel lists and drawn last, above all bars. EMD is the per-bar fill helper for the bar pass
 * and hands each rectangle to ZMD.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Media;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.LegendBoxes;
using Arction.Wpf.SemibindableCharting.Painting;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;
using SharpDX;
using SharpDX.DirectWrite;
using Arction.RenderingEngine;
using Arction.RenderingEngine.Textures;
using Arction.RenderingDefinitions;
using A;
using SizeF=System.Drawing.SizeF;
using PointF=System.Drawing.PointF;
using Color=System.Drawing.Color;
using RectangleF=System.Drawing.RectangleF;

// ReSharper disable once CheckNamespace
namespace Arction.Wpf.SemibindableCharting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener, IChartNode
    {
        /// <summary>
        /// Everything is recomputed per Y axis in the outer loop: the segment top and height, the
        /// series list, the bar ranges and the label queues. Nothing is kept between Y axes except
        /// what is written onto each AxisY (QL, SK, TK) and onto the series themselves. A null
        /// range means the X axis minimum and maximum bound the bar layout.
        /// </summary>
        private void DMD(AxisX xAxis, System.Drawing.Rectangle drawRectNoMargin, FI range = null)
        {
            // These are filled by GetGraphSegmentTopAndHeight for each Y axis and reused by every
            // pass for that axis: clipping bands, label placement and PMD calls.
            float yTop = 0;
            float yHeight = 0;

            // The axis limits are the default. They are replaced when a range object passes the
            // FI.O test below.
            double xValMin = xAxis.m_dMinimum;
            double xValMax = xAxis.m_dMaximum;
            // When FI.O(range, null) holds, range.A and range.C supply the X limits that WBD gets.
            // SBD receives the range object itself, and PMD later still uses the axis limits.
            if (FI.O(range, (FI)null))
            {
                xValMin = range.A;
                xValMax = range.C;
            }

            // Calculate and draw all bar groups (one for each Y-axis)
            int yAxisCount = (object)m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
            // Iterating over zero Y axes draws nothing, because yAxisCount falls back to 0 when
            // the Y axis list is null.
            for (int yAxisIndex = 0; yAxisIndex < yAxisCount; ++yAxisIndex)
            {
                AxisY axisY = m_viewXY.m_listYAxes[yAxisIndex];

                // The out values are written on every pass, so the zero initial values above are
                // never used for a real Y axis.
                axisY.GetGraphSegmentTopAndHeight(out yTop, out yHeight);

                // Find all registered bar series in this Y-axis.
                List<BarSeries> seriesList = (new List<BarSeries>());
                // This tracks the longest m_aValues among the collected series. For example,
                // series with 3 and 5 values give 5, and WBD uses it to size the bar slots.
                int maxBarPositionCount = 0;
                // This is APC for the value 0 within this segment's top and height. It goes to RBD
                // unchanged.
                float x0 = axisY.APC(0, yTop, yHeight);
                // This is shared across all series of this Y axis through HWD's ref parameter.
                // Once it is true, the check below skips each following series for as long as it
                // stays true.
                bool highlight = false;
                // A null bar series list is read as zero series, so the segment still gets empty
                // ranges and null SK and TK.
                int barSeriesCount = (object)m_viewXY.m_listBarSeries != null ? m_viewXY.m_listBarSeries.Count : 0;
                for (int i = 0; i < barSeriesCount; i++)
                {
                    BarSeries barChart = m_viewXY.m_listBarSeries[i];
                    // Hidden series are skipped before any axis validation, so an invalid axis
                    // binding on a hidden series never throws here.
                    if (!barChart.m_bVisible)
                    {
                        continue;
                    }

                    // When FWD returns false for this view, XDC is called with the view before the
                    // series is checked against the axes.
                    if (!barChart.FWD(m_viewXY))
                    {
                        barChart.XDC(m_viewXY);
                    }

                    // The ZRE check runs for every visible series, even one that belongs to
                    // another X axis. A single failing series throws and aborts drawing of this
                    // whole X axis.
                    if (!m_viewXY.ZRE(barChart))
                    {
                        throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, FN.C(37885), false);
                    }

                    // The series is kept only when its MB is the very X axis being drawn. This is
                    // a reference comparison.
                    if (barChart.MB != xAxis)
                    {
                        continue;
                    }

                    // The ASE check runs only after the X axis has matched, so it throws only for
                    // series that would otherwise be drawn on this X axis.
                    if (!m_viewXY.ASE(barChart))
                    {
                        throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, FN.C(38002), false);
                    }

                    // This is a reference match against the current Y axis. It means each series
                    // lands in exactly one Y axis group.
                    if (barChart.NB != axisY)
                    {
                        continue;
                    }

                    // HWD may set the shared flag. While it is true, this series is left out of
                    // the list and takes no part in the bar width or range layout.
                    barChart.HWD(ref highlight);
                    if (highlight)
                    {
                        continue;
                    }

                    // This bar chart should be drawn now.
                    seriesList.Add(barChart);

                    // Yet determine the bar position count.
                    int barPosCount = barChart.m_aValues.Length;
                    // The length here counts values, not visible bars.
                    if (barPosCount > maxBarPositionCount)
                    {
                        maxBarPositionCount = barPosCount;
                    }
                }

                List<OH> barRanges = (new List<OH>());
                // WBD fills barRanges through ref and returns the bar width. The same list is
                // stored on the Y axis and passed on to SBD and RBD, so all three see the same
                // instance.
                int barWidth = WBD(seriesList, maxBarPositionCount, ref barRanges, xValMin, xValMax);
                // QL keeps a reference to the live list, not a copy, so later changes made by SBD
                // or RBD to its contents show through axisY.QL.
                axisY.QL = barRanges;

                // SBD gets the original range argument, which may be null, not the resolved
                // xValMin and xValMax.
                int barGroupDistance = SBD(xAxis, barWidth, barRanges, range);

                // RBD runs before the shadow and bar passes. Those passes read each series' KOB
                // rectangles, so it has to be called first.
                RBD(xAxis, yTop, yHeight, axisY, barGroupDistance, barWidth, x0, barRanges);

                // Both are cleared first, so a segment that ends up with no width never keeps SK
                // and TK from an earlier frame.
                axisY.SK = null;
                axisY.TK = null;
                // SK and TK are set only for a positive width, taking the first and last entries
                // of barRanges.
                if (barWidth > 0)
                {
                    axisY.SK = barRanges[0];
                    axisY.TK = barRanges[barRanges.Count - 1];
                }
                // These bounds are used for the shadow visibility test and the horizontal label
                // culling below.
                float left = drawRectNoMargin.Left;
                float right = drawRectNoMargin.Right;
                float top = drawRectNoMargin.Top;
                float bottom = drawRectNoMargin.Bottom;
                // A white UC built by QAB.VB over the whole drawing rectangle. It is created once
                // per Y axis, handed to QAB.JB for each styled series in the shadow pass, and
                // disposed when that pass ends.
                UC background0 = this.QAB.VB(drawRectNoMargin, 0, Color.White, Color.White, 0);
                // Layered is the default when the view has no axis layout object. Only Stacked and
                // Segmented turn on the per-segment limiting used below.
                YAxesLayout yAxesLayout = YAxesLayout.Layered;
                if (m_viewXY.m_axisLayout != null)
                {
                    yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
                }

                // Draw shadows.
                int barChartCount = seriesList.Count;
                // Shadows for all series run in their own pass before any bar is drawn, so no
                // shadow can cover another series' bar.
                for (int i = 0; i < barChartCount; i++)
                {
                    BarSeries barChart = seriesList[i];

                    UC yAxisStyleStore = (null as UC);
                    // A non-null BLB marks a series with Y axis styling. Every pass then builds a
                    // style UC with PMD and must dispose it at the end of that series.
                    bool hasYAxisStyle = !ReferenceEquals(barChart.BLB, null);
                    if (hasYAxisStyle)
                    {
                        // PMD receives the X axis minimum and maximum even when a narrower range
                        // was given to this method.
                        yAxisStyleStore = this.PMD(barChart, xAxis.m_dMinimum, xAxis.m_dMaximum, yTop, yHeight);
                        this.QAB.KB();
                        this.QAB.JB(background0);
                    }

                    // Series without a visible shadow skip all shadow work and only get their JOB
                    // reset.
                    if (barChart.m_shadow.m_bVisible)
                    {
                        var yRangeN = this.QAB.XB();
                        this.QAB.YB(drawRectNoMargin);

                        // One rectangle is made for each entry in KOB.C. Hidden entries keep zero
                        // width instead of being removed, so the array index stays aligned with
                        // KOB.C.
                        var shadowRects = new RectangleF[barChart.KOB.C.Count];
                        for (int k = 0; k < barChart.KOB.C.Count; k++)
                        {
                            RectangleF shadowRectN = barChart.KOB.C[k];
                            // The shadow's horizontal extent spans both the original rectangle and
                            // its offset copy. Example: Left 10, Right 30 and offset X 5 span 10
                            // to 35. With a drawing area starting at 40, max(35, 30) < 40, so the
                            // shadow is skipped.
                            bool isNotVisibleX = Math.Max(shadowRectN.Right + barChart.m_shadow.m_offset.m_iX, shadowRectN.Right) < left || right < Math.Min(shadowRectN.Left, shadowRectN.Left + barChart.m_shadow.m_offset.m_iX);
                            bool isNotVisibleY = Math.Max(shadowRectN.Bottom, shadowRectN.Bottom + barChart.m_shadow.m_offset.m_iY) < top || bottom < Math.Min(shadowRectN.Top, shadowRectN.Top + barChart.m_shadow.m_offset.m_iY);
                            bool isNotVisible = isNotVisibleX || isNotVisibleY;
                            // Visible entries are moved by the shadow offset and keep the bar's
                            // size. Only position changes.
                            if (!isNotVisible)
                            {
                                shadowRects[k].X = shadowRectN.X + barChart.m_shadow.m_offset.m_iX;
                                shadowRects[k].Y = shadowRectN.Y + barChart.m_shadow.m_offset.m_iY;
                                shadowRects[k].Width = shadowRectN.Width;
                                shadowRects[k].Height = shadowRectN.Height;
                            }
                            else
                            {
                                // X and Y stay at their default values here. Zero width alone
                                // marks the entry as not drawn.
                                shadowRects[k].Width = 0;
                            }
                        }

                        // The shadow color is used for all three color arguments, so the shadow is
                        // one flat color.
                        UC shadowRectsDataN = this.QAB.DC(shadowRects, barChart.m_shadow.m_color, barChart.m_shadow.m_color, Direction.None, 0, barChart.m_shadow.m_color);
                        // Limiting to the stack segment applies only when the series asks for it
                        // and the Y axes are stacked or segmented. Otherwise the full drawing
                        // rectangle is passed to QAB.YB.
                        if (barChart.m_bLimitYToStackSegment && ((yAxesLayout == YAxesLayout.Stacked) || (yAxesLayout == YAxesLayout.Segmented)))
                        {
                            // This is the horizontal band of this Y axis segment: full drawing
                            // width, from yTop over yHeight, cut to the drawing rectangle. For
                            // example, yTop 100 and yHeight 80 inside a rectangle from 0 to 400
                            // give a band from 100 to 180.
                            RectangleF drawRectN = new RectangleF(drawRectNoMargin.Left, yTop, drawRectNoMargin.Width, yHeight);
                            drawRectN.Intersect(drawRectNoMargin);
                            this.QAB.YB(drawRectN);

                            // For styled series, a temporary white UC of the band goes through JB,
                            // MB with the style store, and LB. It is disposed right after, so only
                            // yAxisStyleStore stays alive until the end of this iteration.
                            if (hasYAxisStyle)
                            {
                                UC clipData = this.QAB.DC(new[] { drawRectN }, Color.White, Color.White, Direction.None, 0, Color.White);
                                this.QAB.JB(clipData);
                                this.QAB.MB(yAxisStyleStore);
                                this.QAB.LB();
                                DrawData.Dispose(clipData);
                            }
                        }
                        else
                        {
                            // This path mirrors the segment branch, but with the full drawing
                            // rectangle for both QAB.YB and the temporary white UC.
                            this.QAB.YB(drawRectNoMargin);
                            if (hasYAxisStyle)
                            {
                                UC clipData = this.QAB.DC(new RectangleF[] { drawRectNoMargin }, Color.White, Color.White, Direction.None, 0, Color.White);
                                this.QAB.JB(clipData);
                                this.QAB.MB(yAxisStyleStore);
                                this.QAB.LB();
                                DrawData.Dispose(clipData);
                            }
                        }

                        // shadowRectsDataN is passed to HB with true and is not disposed here.
                        this.QAB.HB(shadowRectsDataN, true);
                        // The value read from QAB.XB before the shadow work is handed back, so the
                        // next series starts from the same value.
                        this.QAB.YB(yRangeN);
                    }
                    else
                    {
                        // When shadows are off, JOB is cleared, so nothing from an earlier frame's
                        // shadow stays on the series.
                        barChart.JOB = null;
                    }

                    // NB pairs with the KB call made at the top of this iteration for styled
                    // series.
                    if (hasYAxisStyle)
                    {
                        this.QAB.NB();
                    }
                    // The style UC is disposed whether or not a shadow was drawn. DrawData.Dispose
                    // also receives it when it is still null for unstyled series.
                    DrawData.Dispose(yAxisStyleStore);
                }
                // The shared white UC is disposed once per Y axis, after every series has used it.
                DrawData.Dispose(background0);


                // These five lists are parallel queues for stacked labels, all appended in the
                // same branch. Index n in each list belongs to the same label.
                List<System.Collections.Generic.List<BatchTextDrawItem>> barValuesPointsToProcess = (new List<System.Collections.Generic.List<BatchTextDrawItem>>());
                List<BarSeries> barSeriesToProcess = (new List<BarSeries>());
                List<RectangleF> barBackgroundRectsToProcess = (new List<RectangleF>());
                List<RectangleF> barSegmentRectsToProcess = (new List<RectangleF>());
                List<bool> barUseDrawRectsToProcess = (new List<bool>());

                // Draw bars.
                for (int i = 0; i < barChartCount; i++)
                {
                    // The bar pass draws each series' bars and then, in the same iteration, its
                    // labels. Labels of a later series can therefore cover bars of an earlier one,
                    // except for stacked labels, which are queued.
                    BarSeries barChart = seriesList[i];

                    UC yAxisStyleStore = (null as UC);
                    bool hasYAxisStyle = !ReferenceEquals(barChart.BLB, null);
                    if (hasYAxisStyle)
                    {
                        yAxisStyleStore = this.PMD(barChart, xAxis.m_dMinimum, xAxis.m_dMaximum, yTop, yHeight);
                    }

                    // pointCount is taken before the padding below. It bounds both the fill loop
                    // and the label loop of this series.
                    int pointCount = barChart.KOB.C.Count;
                    // This is captured before any clipping changes and passed back to QAB.YB at
                    // the end of the iteration, covering both the fill and the label work.
                    var yRangeN = this.QAB.XB();

                    // A series with no rectangles skips all fill, highlight and gradient work but
                    // still goes through the label loop, which then runs zero times.
                    if (0 < pointCount)
                    {
                        // The result is stored on the series as HB and decides whether the fill
                        // colors are blended now and restored after drawing.
                        bool highlight2 = barChart.IsHighlighted();
                        barChart.HB = highlight2;

                        // KOB.H is padded with copies made by Fill.CTC from the series fill until
                        // there is one fill per rectangle, which EMD needs because it indexes both
                        // lists together. For example, 2 fills and 5 rectangles add 3 copies.
                        while (barChart.KOB.H.Count < pointCount)
                        {
                            barChart.KOB.H.Add(Fill.CTC(barChart.m_fill, true));
                        }
                        // When there are more fills than rectangles, RXD is called with the
                        // rectangle count as start and the surplus as count.
                        if (barChart.KOB.H.Count > barChart.KOB.C.Count)
                        {
                            for (int n = barChart.KOB.C.Count; n < barChart.KOB.H.Count; n++)
                            {
                                barChart.RXD(barChart.KOB.C.Count, barChart.KOB.H.Count - barChart.KOB.C.Count);
                            }
                        }

                        // The series-level colors and gradient settings are saved here. They are
                        // the source for the highlight blend and the values written back
                        // afterwards.
                        int fillCount = barChart.KOB.H.Count;
                        Color fillColor = barChart.m_fill.m_color;
                        Color colorGradient = barChart.m_fill.m_colorGradient;
                        Color imageTintColor = barChart.m_fill.m_bitmapFill.m_imageTintColor;
                        double dGradientDirection = barChart.m_fill.m_dGradientDirection;
                        GradientFill enumGradientFillType = barChart.m_fill.m_enumGradientFillType;
                        // Highlighting overwrites each fill's colors and gradient type in place.
                        // Unhighlighted series keep their fills untouched.
                        if (highlight2)
                        {
                            // In Blink mode IS is incremented and each fill's color, gradient
                            // color and image tint are blended with UR through CalculateGradient
                            // with 50.
                            if (barChart.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                IS++;

                                for (int i2 = 0; i2 < fillCount; i2++)
                                {
                                    barChart.KOB.H[i2].m_color = ExtensionsClass.CalculateGradient(fillColor, this.UR, 50);
                                    barChart.KOB.H[i2].m_colorGradient = ExtensionsClass.CalculateGradient(colorGradient, this.UR, 50);
                                    barChart.KOB.H[i2].m_bitmapFill.m_imageTintColor = ExtensionsClass.CalculateGradient(imageTintColor, this.UR, 50);
                                    barChart.KOB.H[i2].m_enumGradientFillType = enumGradientFillType;
                                }
                            }
                            else if (barChart.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                // Simple mode blends the same three colors with DefaultColors.K
                                // instead of UR, and IS is not changed.
                                for (int i3 = 0; i3 < fillCount; i3++)
                                {
                                    barChart.KOB.H[i3].m_color = ExtensionsClass.CalculateGradient(fillColor, DefaultColors.K, 50);
                                    barChart.KOB.H[i3].m_colorGradient = ExtensionsClass.CalculateGradient(colorGradient, DefaultColors.K, 50);
                                    barChart.KOB.H[i3].m_bitmapFill.m_imageTintColor = ExtensionsClass.CalculateGradient(imageTintColor, DefaultColors.K, 50);
                                    barChart.KOB.H[i3].m_enumGradientFillType = enumGradientFillType;
                                }
                            }
                        }
                        // The gradient direction of each fill is saved so the temporary flip below
                        // can be undone after drawing.
                        int gradientCount = barChart.KOB.H.Count;
                        List<double> gradientDirections = null;
                        if (0 < gradientCount)
                        {
                            gradientDirections = new List<double>(gradientCount);
                            for (int g = 0; g < gradientCount; g++)
                            {
                                gradientDirections.Add(barChart.KOB.H[g].m_dGradientDirection);
                            }
                            // KOB.F is read at the same index as KOB.H, so it must hold at least
                            // as many entries as there are fills.
                            for (int g = 0; g < gradientCount; g++)
                            {
                                if (barChart.KOB.F[g] < 0)
                                {
                                    // Entries whose KOB.F value is negative get the mirrored
                                    // series direction, not their own. Example: a series direction
                                    // of 90, or of 450 since 450 % 360 = 90, becomes 270.
                                    barChart.KOB.H[g].m_dGradientDirection = (360 - (dGradientDirection % 360));
                                }
                            }
                        }


                        // For the bar fill, styled series use the bar rectangles themselves in the
                        // temporary UC, with the border width, instead of one full band.
                        if (barChart.m_bLimitYToStackSegment && ((yAxesLayout == YAxesLayout.Stacked) || (yAxesLayout == YAxesLayout.Segmented)))
                        {
                            RectangleF drawRectN = new RectangleF(drawRectNoMargin.Left, yTop, drawRectNoMargin.Width, yHeight);
                            drawRectN.Intersect(drawRectNoMargin);
                            this.QAB.YB(drawRectN);

                            if (hasYAxisStyle)
                            {
                                this.QAB.KB();
                                // The bar rectangles are copied with ToArray, so the temporary UC
                                // does not share the KOB.C list.
                                UC clipData = this.QAB.DC(barChart.KOB.C.ToArray(), Color.White, Color.White, Direction.None, barChart.m_fBorderWidth, Color.White);
                                this.QAB.JB(clipData);
                                this.QAB.MB(yAxisStyleStore);
                                this.QAB.LB();
                                DrawData.Dispose(clipData);
                            }
                        }
                        else
                        {
                            // The non-segment branch: the full drawing rectangle goes to QAB.YB,
                            // followed by the same styled sequence built from the bar rectangles.
                            this.QAB.YB(drawRectNoMargin);
                            if (hasYAxisStyle)
                            {
                                this.QAB.KB();
                                UC clipData = this.QAB.DC(barChart.KOB.C.ToArray(), Color.White, Color.White, Direction.None, barChart.m_fBorderWidth, Color.White);
                                this.QAB.JB(clipData);
                                this.QAB.MB(yAxisStyleStore);
                                this.QAB.LB();
                                DrawData.Dispose(clipData);
                            }
                        }

                        // The bars themselves are drawn here with the possibly blended and flipped
                        // fills, before any restore.
                        EMD(barChart.KOB.C, barChart.KOB.H, 0, barChart.m_fBorderWidth, barChart.m_colorBorder, hasYAxisStyle);

                        if (hasYAxisStyle)
                        {
                            this.QAB.NB();
                        }
                        // Each fill gets back the gradient direction saved earlier, so the flip
                        // lasts only for this draw.
                        if (gradientDirections != null)
                        {
                            for (int g = 0; g < gradientCount; g++)
                            {
                                barChart.KOB.H[g].m_dGradientDirection = gradientDirections[g];
                            }
                        }
                        // The fills get back the saved series colors, so the highlight blend never
                        // stays in KOB.H for the next frame. The gradient type set during
                        // highlighting is not written back here.
                        if (highlight2)
                        {
                            barChart.m_fill.m_color = fillColor;
                            barChart.m_fill.m_colorGradient = colorGradient;

                            for (int f = 0; f < fillCount; f++)
                            {
                                barChart.KOB.H[f].m_color = fillColor;
                                barChart.KOB.H[f].m_colorGradient = colorGradient;
                                barChart.KOB.H[f].m_bitmapFill.m_imageTintColor = imageTintColor;
                            }
                        }
                    }

                    // The style store is disposed after the bars and before the labels. Labels get
                    // no Y axis styling in this pass.
                    if (yAxisStyleStore != null)
                    {
                        yAxisStyleStore.Dispose();
                    }

                    // This loop runs once for each rectangle counted at the top of the iteration,
                    // even when the fills were not touched.
                    for (int i2 = 0; i2 < pointCount; i2 += 1)
                    {
                        RectangleF sampleRect = barChart.KOB.C[i2];
                        // KOB.I maps the rectangle to a value index. A negative entry falls back
                        // to the rectangle's own position, so index 2 with entry -1 reads
                        // m_aValues[2].
                        int valueIndex = barChart.KOB.I[i2];
                        if (valueIndex < 0)
                        {
                            valueIndex = i2;
                        }

                        // A label is produced only when labels are visible and the value has
                        // non-empty text. Null and empty strings are both skipped.
                        if (barChart.m_labelStyle.m_bVisible && barChart.m_aValues[valueIndex].Text != null && barChart.m_aValues[valueIndex].Text.Length > 0)
                        {
                            // LSE is called when the label font has no System.Drawing font yet, so
                            // the next line can read it.
                            if (barChart.m_labelStyle.m_font.m_fontWinforms == null)
                            {
                                barChart.m_labelStyle.m_font.LSE();
                            }
                            System.Drawing.Font font = barChart.m_labelStyle.m_font.m_fontWinforms;

                            // The stored A and C are recomputed only when A is empty or C differs
                            // from the current font size. Otherwise the earlier TV.Invoke result
                            // is reused.
                            if (barChart.m_aValues[valueIndex].A == RectangleF.Empty || barChart.m_aValues[valueIndex].C != font.Size)
                            {
                                barChart.m_aValues[valueIndex].A = (RectangleF)TV.Invoke(barChart.m_aValues[valueIndex].Text, font);
                                barChart.m_aValues[valueIndex].C = font.Size;
                            }

                            RectangleF textRect = barChart.m_aValues[valueIndex].A;
                            // RectangleF is a struct, so textRect is a copy and the rotated size
                            // below never changes the stored A. Angles that are multiples of 360,
                            // such as 0 or 720, skip the rotation.
                            if (barChart.m_labelStyle.m_dAngle % 360 != 0)
                            {
                                // The label angle is stored in degrees and converted to radians
                                // for RotateRect.
                                float angleRadian = SharpDX.Mathematics.MathUtil.DegreesToRadians((float)barChart.m_labelStyle.m_dAngle);
                                RenderingEngineBase.RotateRect(textRect.Width, textRect.Height, angleRadian, out var textRectL, out var textRectR, out var textRectT, out var textRectB);
                                textRect.Width = textRectL - textRectR;
                                textRect.Height = textRectT - textRectB;
                            }

                            // The sign of the value feeds the top or bottom choice for BarTop and
                            // BarBottom labels.
                            double barValue = barChart.m_aValues[valueIndex].Value;
                            Alignment xAlign = Alignment.Center;
                            Alignment yAlign = Alignment.Center;
                            // labelX is an integer, so later border widths are cast with
                            // truncation: 2.7 becomes 2. labelY stays a float.
                            int labelX = 0;
                            float labelY = 0;
                            var isStackSegmentText = false;
                            var isStackText = false;
                            // Vertical placement is chosen from the bar rectangle or, for the
                            // StackSegment cases, from the Y axis segment. Any other value leaves
                            // labelY at 0 with centered alignment.
                            switch (barChart.m_labelStyle.m_enumVertAlign)
                            {
                                // The label sits at the bar's vertical middle, rounded. Distance,
                                // border width and the outside flag are ignored here.
                                case BarsTitleVerticalAlign.BarCenter:
                                    labelY = MathRoutines.RoundToInt(sampleRect.Y + sampleRect.Height / 2);
                                    yAlign = Alignment.Center;
                                    break;
                                // BarTop and BarBottom share one path. It first decides which
                                // rectangle edge is the text's reference edge, then shifts away
                                // from or into the bar.
                                case BarsTitleVerticalAlign.BarTop:
                                case BarsTitleVerticalAlign.BarBottom:
                                {

                                    bool isTopText = false;
                                    int labelDistance = barChart.m_labelStyle.m_iDistance;
                                    float labelBorderWidth = barChart.m_labelStyle.m_border.m_fWidth;
                                    // Under Normal or Stack stacking the value sign takes part.
                                    // Example: BarTop on a non-reversed axis with value -3 gives
                                    // false, so that label is placed from the rectangle's lower
                                    // edge.
                                    if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Normal || m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Stack)
                                    {
                                        // The four cases reduce to this: BarTop and BarBottom swap
                                        // roles when the axis is reversed or the value is
                                        // negative, and swap back when both are true.
                                        isTopText = (((barChart.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop) && !barChart.NB.m_bReversed && (0 <= barValue)) || ((barChart.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop) && barChart.NB.m_bReversed && (barValue < 0)) || ((barChart.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom) && barChart.NB.m_bReversed && (0 <= barValue)) || ((barChart.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom) && !barChart.NB.m_bReversed && (barValue < 0)));
                                    }
                                    else
                                    {
                                        // Other stacking modes ignore the value sign. Only BarTop
                                        // and BarBottom and the reversed flag decide.
                                        isTopText = ((barChart.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop) && !barChart.NB.m_bReversed) || ((barChart.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom) && barChart.NB.m_bReversed);
                                    }

                                    // Any stacking other than None queues the label for the final
                                    // pass instead of drawing it now.
                                    isStackText = !(m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.None);
                                    // A top label is anchored at the rectangle's upper edge, and
                                    // the outside and inside offsets below are applied as they
                                    // are.
                                    if (isTopText)
                                    {
                                        labelY = MathRoutines.RoundToInt(sampleRect.Y);
                                    }
                                    else
                                    {
                                        // For a bottom label, the text height is moved in or out
                                        // first, and then distance and border width are negated so
                                        // the shared code below moves the other way. Example: Y
                                        // 100, height 50, text 12 and distance 4 inside gives 150
                                        // - 12 = 138, then 134.
                                        labelY = MathRoutines.RoundToInt(sampleRect.Y + sampleRect.Height);
                                        // Inside the bar the text height is subtracted from the
                                        // lower edge. Outside it is added, so the text clears the
                                        // bar.
                                        if (!barChart.m_labelStyle.m_bOutside)
                                        {
                                            labelY -= textRect.Height;
                                        }
                                        else
                                        {
                                            labelY += textRect.Height;
                                        }

                                        // With the sign flipped, outside gives 162 - (-4) = 166
                                        // for the numbers above, which moves below the bar instead
                                        // of above it.
                                        labelDistance = -labelDistance;
                                        labelBorderWidth = -labelBorderWidth;
                                    }

                                    // Outside labels use Near alignment and move up by distance
                                    // and, for an Outer border, by its width. Inside labels use
                                    // Far and move down.
                                    if (barChart.m_labelStyle.m_bOutside)
                                    {
                                        yAlign = Alignment.Near;
                                        labelY -= labelDistance;
                                        if (barChart.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        {
                                            labelY -= labelBorderWidth;
                                        }
                                    }
                                    else
                                    {
                                        // The inside case mirrors the outside one with opposite
                                        // signs.
                                        yAlign = Alignment.Far;
                                        labelY += labelDistance;
                                        if (barChart.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        {
                                            labelY += labelBorderWidth;
                                        }
                                    }
                                }
                                    break;
                                // Segment labels are anchored to the Y axis segment edge, not to
                                // the bar, and they are marked so clipping is handled differently
                                // below.
                                case BarsTitleVerticalAlign.StackSegmentTop:
                                    isStackSegmentText = true;
                                    // yTop is the segment's top from GetGraphSegmentTopAndHeight.
                                    // Outside means above the segment, with Near alignment.
                                    labelY = yTop;
                                    if (barChart.m_labelStyle.m_bOutside)
                                    {
                                        yAlign = Alignment.Near;
                                        labelY -= barChart.m_labelStyle.m_iDistance;
                                        if (barChart.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        {
                                            labelY -= barChart.m_labelStyle.m_border.m_fWidth;
                                        }
                                    }
                                    else
                                    {
                                        yAlign = Alignment.Far;
                                        labelY += barChart.m_labelStyle.m_iDistance;
                                        if (barChart.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        {
                                            labelY += barChart.m_labelStyle.m_border.m_fWidth;
                                        }
                                    }
                                    break;
                                // This mirrors StackSegmentTop at the segment's lower edge, where
                                // outside means below it, with Far alignment.
                                case BarsTitleVerticalAlign.StackSegmentBottom:
                                    isStackSegmentText = true;
                                    // The lower segment edge is yTop plus yHeight. For example,
                                    // 100 plus 80 gives 180.
                                    labelY = yTop + yHeight;
                                    if (barChart.m_labelStyle.m_bOutside)
                                    {
                                        yAlign = Alignment.Far;
                                        labelY += barChart.m_labelStyle.m_iDistance;
                                        if (barChart.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        {
                                            labelY += barChart.m_labelStyle.m_border.m_fWidth;
                                        }
                                    }
                                    else
                                    {
                                        yAlign = Alignment.Near;
                                        labelY -= barChart.m_labelStyle.m_iDistance;
                                        if (barChart.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        {
                                            labelY -= barChart.m_labelStyle.m_border.m_fWidth;
                                        }
                                    }
                                    break;
                            }

                            // Horizontal placement follows the same outside and inside pattern on
                            // the bar's left or right edge. The center case ignores distance and
                            // border.
                            switch (barChart.m_labelStyle.m_enumHorizAlign)
                            {
                                // Outside a left label moves further left with Near alignment.
                                // Inside it moves right with Far alignment.
                                case BarsTitleHorizontalAlign.BarLeft:
                                    labelX = MathRoutines.RoundToInt(sampleRect.X);
                                    if (barChart.m_labelStyle.m_bOutside)
                                    {
                                        xAlign = Alignment.Near;
                                        labelX -= barChart.m_labelStyle.m_iDistance;
                                        if (barChart.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        {
                                            labelX -= (int)barChart.m_labelStyle.m_border.m_fWidth;
                                        }
                                    }
                                    else
                                    {
                                        xAlign = Alignment.Far;
                                        labelX += barChart.m_labelStyle.m_iDistance;
                                        if (barChart.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        {
                                            labelX += (int)barChart.m_labelStyle.m_border.m_fWidth;
                                        }
                                    }
                                    break;
                                // The horizontal midpoint is rounded to an integer. For example, X
                                // 10 and width 25 give 22.5, which becomes 22 or 23 depending on
                                // MathRoutines.RoundToInt.
                                case BarsTitleHorizontalAlign.BarCenter:
                                    labelX = MathRoutines.RoundToInt(sampleRect.X + sampleRect.Width / 2);
                                    xAlign = Alignment.Center;
                                    break;
                                // A right label mirrors the left one: outside moves right with Far
                                // alignment, inside moves left with Near alignment.
                                case BarsTitleHorizontalAlign.BarRight:
                                    labelX = MathRoutines.RoundToInt(sampleRect.X + sampleRect.Width);
                                    if (barChart.m_labelStyle.m_bOutside)
                                    {
                                        xAlign = Alignment.Far;
                                        labelX += barChart.m_labelStyle.m_iDistance;
                                        if (barChart.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        {
                                            labelX += (int)barChart.m_labelStyle.m_border.m_fWidth;
                                        }
                                    }
                                    else
                                    {
                                        xAlign = Alignment.Near;
                                        labelX -= barChart.m_labelStyle.m_iDistance;
                                        if (barChart.m_labelStyle.m_border.m_style == BorderType.Outer)
                                        {
                                            labelX -= (int)barChart.m_labelStyle.m_border.m_fWidth;
                                        }
                                    }
                                    break;
                            }

                            // The user offset is added last, after alignment, distance and border
                            // adjustments.
                            labelX += barChart.m_labelStyle.m_offset.m_iX;
                            labelY += barChart.m_labelStyle.m_offset.m_iY;

                            // yRangeSaved keeps GDIRectFEmpty unless this is a segment label. The
                            // value is also queued for stacked labels.
                            var yRangeSaved = this.GDIRectFEmpty;
                            // Segment labels save the current QAB.XB value and pass GDIRectFEmpty
                            // to QAB.YB. Other labels pass the drawing rectangle.
                            if (isStackSegmentText)
                            {
                                yRangeSaved = this.QAB.XB();
                                this.QAB.YB(this.GDIRectFEmpty);

                            }
                            else
                            {
                                this.QAB.YB(drawRectNoMargin);
                            }

                            // Capacity 1 holds the text item. A label shadow may add more items
                            // ahead of it.
                            var outPutItems = (new List<BatchTextDrawItem>(1));

                            // Store old area here to get actual area for bar value texts.
                            var usedAreaForBarMeasure = barChart.m_aValues[valueIndex].A;

                            // Measured area with current angle changes changes accordingly.
                            var oldLabelMeasuredArea = barChart.m_labelStyle.XDB;
                            // XDB is swapped for a fresh TV.Invoke result only while the text item
                            // is built. It is passed by ref into the constructor and restored
                            // afterwards.
                            barChart.m_labelStyle.XDB = (RectangleF)TV.Invoke(barChart.m_aValues[valueIndex].Text, font);
                            // The anchor point is the computed label position. The alignments and
                            // angle set above tell BatchTextDrawItem how the text sits around that
                            // point.
                            var textItem = new BatchTextDrawItem(
                                barChart,
                                null,
                                barChart.m_aValues[valueIndex].Text,
                                (new PointFloat(labelX, labelY)),
                                font,
                                barChart.m_labelStyle.m_color,
                                xAlign, yAlign,
                                barChart.m_labelStyle.m_dAngle,
                                ref barChart.m_labelStyle.XDB);
                            // m_rectFTextMeasured gets its own fresh TV.Invoke result, separate
                            // from the one stored in XDB.
                            textItem.m_rectFTextMeasured = (RectangleF)TV.Invoke(barChart.m_aValues[valueIndex].Text, font);

                            // QBD's result is used as the center of the label background, which
                            // takes the unrotated size stored in A, not the rotated textRect.
                            var drawingAreaTopLeft = QBD(textItem, TV);

                            // Match with axis area again bcz of angling.
                            RectangleF drawingArea = new RectangleF(drawingAreaTopLeft.X - usedAreaForBarMeasure.Width / 2, drawingAreaTopLeft.Y - usedAreaForBarMeasure.Height / 2, usedAreaForBarMeasure.Width, usedAreaForBarMeasure.Height);
                            // Culling is horizontal against the drawing rectangle's left and
                            // right, and vertical against 0 and JS, not against the drawing
                            // rectangle's top and bottom.
                            var outSideOfView =
                                (drawingArea.Right < left) ||
                                (right < drawingArea.Left) ||
                                (drawingArea.Bottom < 0) ||
                                (this.JS < drawingArea.Top);

                            // A culled label adds nothing to any queue and draws nothing, but its
                            // XDB swap and any segment change are still undone below.
                            if (!outSideOfView)
                            {
                                // Stacked labels queue their series, background area, saved
                                // segment value and segment flag. The matching text items are
                                // queued further down in the same branch, keeping all five lists
                                // aligned.
                                if (isStackText)
                                {
                                    barSeriesToProcess.Add(barChart);
                                    barBackgroundRectsToProcess.Add(drawingArea);
                                    barSegmentRectsToProcess.Add(yRangeSaved);
                                    barUseDrawRectsToProcess.Add(isStackSegmentText);
                                }
                                else
                                {
                                    // Draw background.
                                    if (barChart.m_bLimitYToStackSegment)
                                    {
                                        // A limited series on stacked or segmented axes passes the
                                        // overlap of its segment band and the label area to QAB.YB
                                        // before the background is drawn.
                                        if ((yAxesLayout == YAxesLayout.Stacked) || (yAxesLayout == YAxesLayout.Segmented))
                                        {
                                            RectangleF drawRectN = new RectangleF(drawRectNoMargin.Left, yTop, drawRectNoMargin.Width, yHeight);
                                            drawRectN.Intersect(drawingArea);
                                            this.QAB.YB(drawRectN);
                                        }
                                        else
                                        {
                                            this.QAB.YB(drawingArea);
                                        }
                                    }
                                    else
                                    {
                                        this.QAB.YB(drawingArea);
                                    }
                                    // ZMD draws the label background over the label area. The
                                    // fourth argument is true for labels inside the bar, and the
                                    // angle matches the text.
                                    this.ZMD(drawingArea, new PointFloat(0.5f, 0.5f), barChart.m_labelStyle.m_fill, !barChart.m_labelStyle.m_bOutside, m_viewXY.BDC, barChart.m_labelStyle.m_dAngle, barChart.m_labelStyle.m_border.m_style, barChart.m_labelStyle.m_border.m_fWidth, barChart.m_labelStyle.m_border.m_color1, barChart.m_labelStyle.m_border.m_color2);
                                }
                                // Items from the shadow's RAE are added before the text item, so
                                // they come first in the list.
                                if (barChart.m_labelStyle.m_shadow != null)
                                {
                                    outPutItems.AddRange(barChart.m_labelStyle.m_shadow.RAE(textItem));
                                }
                                // The text item is always last in the list.
                                outPutItems.Add(textItem);

                                // Queued labels wait for the final pass. Non-stacked labels are
                                // drawn right away with WB.
                                if (isStackText)
                                {
                                    barValuesPointsToProcess.Add(outPutItems);
                                }
                                else
                                {
                                    // Before text is drawn, the segment band, the drawing
                                    // rectangle or GDIRectFEmpty is passed to QAB.YB, depending on
                                    // the segment limit, the layout and the outside flag.
                                    if (barChart.m_bLimitYToStackSegment)
                                    {
                                        if ((yAxesLayout == YAxesLayout.Stacked) || (yAxesLayout == YAxesLayout.Segmented))
                                        {
                                            RectangleF drawRectN = new RectangleF(drawRectNoMargin.Left, yTop, drawRectNoMargin.Width, yHeight);
                                            drawRectN.Intersect(drawRectNoMargin);
                                            this.QAB.YB(drawRectN);
                                        }
                                        else
                                        {
                                            // Outside labels pass GDIRectFEmpty and inside labels
                                            // pass the drawing rectangle. This choice differs from
                                            // the background step, which used the label area.
                                            this.QAB.YB(barChart.m_labelStyle.m_bOutside ? this.GDIRectFEmpty : drawRectNoMargin);
                                        }
                                    }
                                    else
                                    {
                                        this.QAB.YB(barChart.m_labelStyle.m_bOutside ? this.GDIRectFEmpty : drawRectNoMargin);
                                    }

                                    // WB draws the shadow items first and the text item last, in
                                    // list order.
                                    this.QAB.WB(outPutItems);
                                }                            
                            }

                            // XDB is restored whether or not the label was drawn or queued, so the
                            // swap never lasts beyond this label.
                            barChart.m_labelStyle.XDB = oldLabelMeasuredArea;

                            // Only segment labels changed the value at the start of this label, so
                            // only they hand the saved value back.
                            if (isStackSegmentText)
                                this.QAB.YB(yRangeSaved);

                        }
                    }

                    // This matches the value captured at the start of this series' iteration.
                    this.QAB.YB(yRangeN);
                    // KEC is called with false after each series has finished both bars and
                    // labels, including series with no rectangles.
                    barChart.KEC(false);
                }

                // Draw stacked value labels after all bars, so that they stay on top.
                if (0 < barSeriesToProcess.Count)
                {
                    // The queue length comes from barSeriesToProcess. Because the other lists are
                    // appended in the same branch, they have the same length.
                    int stackTextCount = barSeriesToProcess.Count;
                    for (int stackTextIndex = 0; stackTextIndex < stackTextCount; stackTextIndex++)
                    {
                        // Each queued entry draws a background and then its text. All queued
                        // entries come after every bar of this Y axis, so they sit on top.
                        BarSeries bar = barSeriesToProcess[stackTextIndex];

                        // All four values are read at the same index. That is why the earlier
                        // appends must never be split between branches.
                        RectangleF drawingArea = barBackgroundRectsToProcess[stackTextIndex];
                        var barValuesToProcess = barValuesPointsToProcess[stackTextIndex];
                        var isStackSegment = barUseDrawRectsToProcess[stackTextIndex];
                        var stackSegmentRect = barSegmentRectsToProcess[stackTextIndex];

                        UC yAxisStyleStore = (null as UC);
                        // Styled series rebuild their style store with PMD here. The KB, JB, MB,
                        // LB sequence uses SAB, because the per-axis white UC was disposed
                        // earlier.
                        bool hasYAxisStyle = !ReferenceEquals(bar.BLB, null);
                        if (hasYAxisStyle)
                        {
                            yAxisStyleStore = this.PMD(bar, xAxis.m_dMinimum, xAxis.m_dMaximum, yTop, yHeight);

                            this.QAB.KB();
                            this.QAB.JB(this.SAB);
                            this.QAB.MB(yAxisStyleStore);
                            this.QAB.LB();
                        }


                        // Draw background.
                        if (bar.m_bLimitYToStackSegment)
                        {
                            // This repeats the background clipping choice from the immediate path:
                            // the segment band overlapped with the label area for a limited series
                            // on stacked or segmented axes, otherwise the label area itself.
                            if ((yAxesLayout == YAxesLayout.Stacked) || (yAxesLayout == YAxesLayout.Segmented))
                            {
                                RectangleF drawRectN = new RectangleF(drawRectNoMargin.Left, yTop, drawRectNoMargin.Width, yHeight);
                                drawRectN.Intersect(drawingArea);
                                this.QAB.YB(drawRectN);
                            }
                            else
                            {
                                this.QAB.YB(drawingArea);
                            }
                        }
                        else
                        {
                            this.QAB.YB(drawingArea);
                        }

                        // The style store is disposed before the background and text are drawn.
                        // The NB call at the end still pairs with the earlier KB.
                        DrawData.Dispose(yAxisStyleStore);

                        // The background call is the same as in the immediate path, with values
                        // taken from the queued series.
                        this.ZMD(drawingArea, new PointFloat(0.5f, 0.5f), bar.m_labelStyle.m_fill, !bar.m_labelStyle.m_bOutside, m_viewXY.BDC, bar.m_labelStyle.m_dAngle, bar.m_labelStyle.m_border.m_style, bar.m_labelStyle.m_border.m_fWidth, bar.m_labelStyle.m_border.m_color1, bar.m_labelStyle.m_border.m_color2);

                        // Before the text, the segment band or the full drawing rectangle goes to
                        // QAB.YB. There is no outside case with GDIRectFEmpty here, unlike the
                        // immediate path.
                        if (bar.m_bLimitYToStackSegment)
                        {
                            if ((yAxesLayout == YAxesLayout.Stacked) || (yAxesLayout == YAxesLayout.Segmented))
                            {
                                RectangleF drawRectN = new RectangleF(drawRectNoMargin.Left, yTop, drawRectNoMargin.Width, yHeight);
                                drawRectN.Intersect(drawRectNoMargin);
                                this.QAB.YB(drawRectN);
                            }
                            else
                            {
                                this.QAB.YB(drawRectNoMargin);
                            }
                        }
                        else
                        {
                            this.QAB.YB(drawRectNoMargin);
                        }

                        // The queued list already holds the shadow items and the text item in
                        // drawing order.
                        this.QAB.WB(barValuesToProcess);
                        // Segment labels hand back the value saved when they were queued.
                        if (isStackSegment)
                        {
                            this.QAB.YB(stackSegmentRect);
                        }

                        // This closes the KB opened for styled series at the start of this entry.
                        if (hasYAxisStyle)
                        {
                            this.QAB.NB();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws one filled, bordered rectangle per entry of pointRects with the fill at the same
        /// index. pointFills needs at least as many entries as pointRects, which DMD ensures by
        /// padding KOB.H first.
        /// </summary>
        private void EMD(List<RectangleF> pointRects, List<Fill> pointFills, int zIndex, float borderThickness, Color borderColor, bool hasYAxisStyle)
        {
            // An empty list draws nothing, but QAB.XB is still read.
            int barCount = pointRects.Count;

            // One QAB.XB value is read before the loop and passed to every ZMD call, so all bars
            // of the series share it.
            var masterClip2 = this.QAB.XB();

            // Bars are drawn in list order, so a later bar covers an earlier one where they
            // overlap.
            for (int i2 = 0; i2 < barCount; i2++)
            {
                RectangleF r = pointRects[i2];
                Fill f = pointFills[i2];

                // The same point (0.5, 0.5) is passed to ZMD for label backgrounds in DMD.
                PointFloat p = new PointFloat(0.5f, 0.5f);
                // The border type is always Inner, with one color for both border colors.
                // hasYAxisStyle fills the slot where label backgrounds pass their inside flag.
                ZMD(r, p, f, hasYAxisStyle, masterClip2, zIndex, BorderType.Inner, borderThickness, borderColor, borderColor);
            }
        }
    }
}
