/*
 * Renders every bar series bound to one X axis, working through the view's Y axes one at a time.
 * For each Y axis it collects the visible series whose DP is xAxis and whose EP is that axis,
 * clears their stored rectangles and value indexes, and passes them to QQC, PQC and OQC. One
 * shared list from those calls is stored on axisY.CAC, and its first and last entries go to
 * xAxis.KYB and LYB. Drawing then runs in three passes per Y axis through the renderer m_rd:
 * shadows for all series, then each series' bars and labels, then labels queued for stacked views.
 * Later passes are drawn over earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewXY;
using Color = System.Drawing.Color;

namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode, global::A.JE
    {
        /// <summary>
        /// Lays out the bar series of every Y axis that belong to xAxis, then draws their shadows,
        /// bars and value labels in that order. Each series' bar rectangles and value indexes are
        /// rebuilt first (with rebuildBars set, after its rectangles are kept as rendered).
        /// </summary>
        private void VYC(AxisX xAxis, Rectangle graphRect, bool rebuildBars, global::A.FE viewRange = null)
        {
            // segmentTop is written by GetGraphSegmentTopAndHeight for each Y axis before any
            // read, so this first value is never used as a segment position.
            float segmentTop = graphRect.Left;

            // The X range defaults to the axis minimum and maximum. It is read once, shared by
            // every Y axis and series below, and reaches only XUC, which builds stencil data.
            double rangeMin = xAxis.m_dMinimum;
            double rangeMax = xAxis.m_dMaximum;
            // When global::A.FE.O(viewRange, null) holds, the X range comes from viewRange instead of the
            // axis minimum and maximum.
            if (global::A.FE.O(viewRange, null))
            {
                rangeMin = viewRange.A;
                rangeMax = viewRange.C;
            }

            // Per-segment clipping below applies only to Stacked and Segmented layouts. When there
            // is no axis layout object, the Layered default keeps every clip at the graph
            // rectangle.
            YAxesLayout yAxesLayout = YAxesLayout.Layered;
            if (this.m_viewXY.m_axisLayout != null)
            {
                yAxesLayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;
            }
            // A null Y axis list counts as zero axes, so nothing is laid out or drawn and
            // xAxis.KYB and LYB keep whatever they held before.
            int yAxisCount = (this.m_viewXY.m_listYAxes != null) ? this.m_viewXY.m_listYAxes.Count : 0;
            for (int i = 0; i < yAxisCount; i++)
            {
                AxisY axisY = this.m_viewXY.m_listYAxes[i];
                // Holds this Y axis's series only. Each entry has DP equal to xAxis and EP equal
                // to axisY, which the later passes rely on when they read the segment from
                // series.EP.
                List<BarSeries> axisBars = new List<BarSeries>();
                axisY.GetGraphSegmentTopAndHeight(out segmentTop, out var height);
                // Largest m_aValues length among the collected series, passed to QQC. For example,
                // arrays of 3, 5 and 4 values give 5.
                int maxValueCount = 0;
                // Evaluated once per Y axis for the value 0.0 and handed unchanged to OQC.
                float zeroCoord = xAxis.XMD(0.0, false);
                bool skipSeries = false;

                // A null bar series list counts as empty. QQC, PQC and OQC still run for the axis,
                // with no series.
                int barSeriesCount = (this.m_viewXY.m_listBarSeries != null) ? this.m_viewXY.m_listBarSeries.Count : 0;
                for (int j = 0; j < barSeriesCount; j++)
                {
                    BarSeries barSeries = this.m_viewXY.m_listBarSeries[j];
                    // Hidden series are skipped before any check, so only visible series can raise
                    // the exceptions below.
                    if (barSeries.m_bVisible)
                    {
                        barSeries?.YEC(this.m_viewXY);
                        // A visible series that fails RND aborts the whole draw with a
                        // ChartException, even if it belongs to another X axis.
                        if (!this.m_viewXY.RND(barSeries))
                        {
                            throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(27727), false);
                        }
                        if (barSeries.DP == xAxis)
                        {
                            // SND is checked only for series on this X axis. Failing it also
                            // throws rather than dropping the series.
                            if (!this.m_viewXY.SND(barSeries))
                            {
                                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(27850), false);
                            }
                            // A series on this axis pair with a null m_aValues array is left out
                            // quietly instead of failing.
                            if (barSeries.EP == axisY && barSeries.m_aValues != null)
                            {
                                // TAE may set skipSeries. The flag is declared once per Y axis and
                                // is not reset between series, so whatever TAE leaves in it
                                // carries into the next series of the same axis.
                                barSeries.TAE(ref skipSeries);
                                if (!skipSeries)
                                {
                                    axisBars.Add(barSeries);
                                    // With rebuildBars false, JXD is not called at this point. It
                                    // still runs for every collected series just before that
                                    // series' shadow is built.
                                    if (rebuildBars)
                                    {
                                        barSeries.JXD(graphRect);
                                    }
                                    // Rectangles and value indexes of each collected series are
                                    // emptied before QQC, PQC and OQC run for this axis.
                                    barSeries.IDB.C.Clear();
                                    barSeries.IDB.I.Clear();
                                    int valueCount = barSeries.m_aValues.Length;
                                    if (valueCount > maxValueCount)
                                    {
                                        maxValueCount = valueCount;
                                    }
                                }
                            }
                        }
                    }
                }
                List<global::A.OD> collection = new List<global::A.OD>();
                // QQC fills collection and returns groupCount. The same list object is stored on
                // axisY.CAC and passed to PQC and OQC, so all three calls and the axis share it.
                int groupCount = this.QQC(axisBars, maxValueCount, ref collection);
                axisY.CAC = collection;
                // graphBottom is at minus the bottom margin. PQC combines it with groupCount and
                // the collection to give groupSpacing for OQC.
                int graphBottom = this.at - this.m_viewXY.m_iMarginBottom;
                int groupSpacing = this.PQC(axisY, groupCount, collection, graphBottom);
                this.OQC(xAxis, axisY, groupCount, zeroCoord, collection, groupSpacing, viewRange);
                // Both are cleared first, so an empty collection leaves them null. Every Y axis
                // pass overwrites them, so after the loop they come from the last Y axis. With
                // three entries, KYB is collection[0] and LYB is collection[2].
                xAxis.KYB = null;
                xAxis.LYB = null;
                if (collection.Count > 0)
                {
                    xAxis.KYB = collection[0];
                    xAxis.LYB = collection[collection.Count - 1];
                }
                // Graph edges kept as floats for the shadow culling test and the label visibility
                // test.
                float left = graphRect.Left;
                float right = graphRect.Right;
                float top = graphRect.Top;
                float bottom = graphRect.Bottom;
                int seriesCount = axisBars.Count;
                // First pass draws shadows for every series on this axis before any bar, so no
                // shadow is drawn over a bar of this axis.
                for (int k = 0; k < seriesCount; k++)
                {
                    BarSeries series = axisBars[k];
                    // JXD runs here for each series whatever rebuildBars is, and the rectangle
                    // count is read only after it.
                    series.JXD(graphRect);
                    int rectCount = series.IDB.C.Count;
                    // Every collected series has EP equal to axisY, so this gives the same segment
                    // as the call at the top of the axis loop.
                    series.EP.GetGraphSegmentTopAndHeight(out segmentTop, out height);
                    object stencilData = null;
                    // A non-null XJB turns on stencil masking. XUC builds the data from the
                    // series, the X range and the segment. DrawData.Dispose is called on it at the
                    // end of each iteration, whether or not a shadow was drawn.
                    bool useStencil = series.XJB != null;
                    if (useStencil)
                    {
                        stencilData = this.XUC(series, rangeMin, rangeMax, segmentTop, height);
                    }
                    if (series.m_shadow.m_bVisible)
                    {
                        // The caller's clip is saved here and put back once the shadow has been
                        // drawn.
                        RectangleF clipRect = this.m_rd.GetClipRect();
                        this.m_rd.SetClipRect(graphRect);
                        // One entry per bar keeps shadow indexes in step with IDB.C.
                        RectangleF[] shadowRects = new RectangleF[rectCount];
                        for (int l = 0; l < rectCount; l++)
                        {
                            RectangleF barRect = series.IDB.C[l];
                            // Keeps the shadow unless the span covered by the bar and its offset
                            // copy lies fully outside the graph. Math.Max and Math.Min handle
                            // negative offsets. Example: a bar spanning X 10..60 with offset X 3
                            // covers 10..63, and it is culled only if 63 < left or right < 10.
                            if (!(Math.Max(barRect.Right + series.m_shadow.m_offset.m_iX, barRect.Right) < left || right < Math.Min(barRect.Left, barRect.Left + series.m_shadow.m_offset.m_iX) || Math.Max(barRect.Bottom, barRect.Bottom + series.m_shadow.m_offset.m_iY) < top || bottom < Math.Min(barRect.Top, barRect.Top + series.m_shadow.m_offset.m_iY)))
                            {
                                // The shadow is the bar moved by the shadow offset with its size
                                // unchanged. For example, bar (10, 20, 50, 8) with offset (3, 4)
                                // gives (13, 24, 50, 8).
                                shadowRects[l].X = barRect.X + series.m_shadow.m_offset.m_iX;
                                shadowRects[l].Y = barRect.Y + series.m_shadow.m_offset.m_iY;
                                shadowRects[l].Width = barRect.Width;
                                shadowRects[l].Height = barRect.Height;
                            }
                            else
                            {
                                // A culled entry only gets zero width. X, Y and Height keep the
                                // zero default of a new array element.
                                shadowRects[l].Width = 0f;
                            }
                        }
                        // The previous shadow draw data is disposed before it is replaced. The new
                        // data uses the shadow colour for all three colour arguments.
                        DrawData.Dispose(series.GDB);
                        series.GDB = m_rd.MakeRectListDrawData(shadowRects, series.m_shadow.m_color, series.m_shadow.m_color, default(Direction), 0f, series.m_shadow.m_color);
                        // With m_bLimitYToStackSegment in a Stacked or Segmented layout, the
                        // shadow is clipped to the part of the graph rectangle that lies inside
                        // this axis's segment.
                        if (series.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
                        {
                            RectangleF segmentClip = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, height);
                            segmentClip.Intersect(graphRect);
                            m_rd.SetClipRect(segmentClip);
                            // The segment rectangle is drawn into the stencil, then the XUC data
                            // is cleared from it. The temporary rectangle data is disposed right
                            // away.
                            if (useStencil)
                            {
                                object segmentStencil = m_rd.MakeRectListDrawData(new RectangleF[1]
                                {
                                    segmentClip
                                }, Color.White, Color.White, default(Direction), 0f, Color.White);
                                m_rd.DrawDataAsStencil(segmentStencil);
                                m_rd.ClearDataFromStencil(stencilData);
                                DrawData.Dispose(segmentStencil);
                            }
                        }
                        else
                        {
                            m_rd.SetClipRect(graphRect);
                            // Same stencil steps as above, using the whole graph rectangle in
                            // place of the segment.
                            if (useStencil)
                            {
                                object graphStencil = m_rd.MakeRectListDrawData(new RectangleF[1]
                                {
                                    graphRect
                                }, Color.White, Color.White, default(Direction), 0f, Color.White);
                                m_rd.DrawDataAsStencil(graphStencil);
                                m_rd.ClearDataFromStencil(stencilData);
                                DrawData.Dispose(graphStencil);
                            }
                        }
                        // Draws with the clip chosen above, then restores the clip saved before
                        // this shadow.
                        m_rd.DrawWithDrawData(series.GDB);
                        m_rd.SetClipRect(clipRect);
                    }
                    else
                    {
                        series.GDB = null;
                    }
                    // The stencil is disabled after each series, so the next series starts without
                    // one.
                    if (useStencil)
                    {
                        m_rd.DisableStencil();
                    }
                    DrawData.Dispose(stencilData);
                }
                // These parallel lists hold queued labels, one index per label. The lists belong
                // to this Y axis, and their labels are drawn only after every series of the axis
                // has drawn its bars and other labels.
                List<List<BatchTextDrawItem>> deferredTexts = new List<List<BatchTextDrawItem>>();
                List<BarSeries> deferredSeries = new List<BarSeries>();
                List<RectangleF> deferredRects = new List<RectangleF>();
                List<RectangleF> deferredClips = new List<RectangleF>();
                List<bool> deferredRestoreClip = new List<bool>();
                // Second pass draws bars and then labels, one series at a time.
                for (int m = 0; m < seriesCount; m++)
                {
                    BarSeries series = axisBars[m];
                    series.EP.GetGraphSegmentTopAndHeight(out var seriesTop, out height);
                    object seriesStencil = null;
                    bool useStencil = series.XJB != null;
                    if (useStencil)
                    {
                        seriesStencil = this.XUC(series, rangeMin, rangeMax, seriesTop, height);
                    }
                    // The clip saved here is restored once this series' bars and labels are all
                    // drawn.
                    RectangleF savedClip = m_rd.GetClipRect();
                    bool highlighted = series.IsHighlighted();
                    if (highlighted)
                    {
                        ExtensionsClass.CalculateGradient(series.m_colorBorder, Color.Black, 50.0);
                    }
                    series.AB = highlighted;
                    int rectCount = series.IDB.C.Count;
                    // With no rectangles, fills and bar drawing are skipped, and the label loop
                    // below runs zero times.
                    if (0 < rectCount)
                    {
                        Color imageTintColor = Color.White;
                        // For bitmap fills, the image tint is kept so it can be restored after
                        // highlighting. The texture is created again when an image exists and J is
                        // negative or m_rd reports that texture disposed.
                        if (series.m_fill.m_enumStyle == RectFillStyle.Bitmap && series.m_fill.m_bitmapFill != null)
                        {
                            imageTintColor = series.m_fill.m_bitmapFill.m_imageTintColor;
                            if (series.m_fill.m_bitmapFill.m_image != null && (series.m_fill.m_bitmapFill.J < 0 || m_rd.IsTextureDisposed(series.m_fill.m_bitmapFill.J)))
                            {
                                series.m_fill.m_bitmapFill.J = m_rd.CreateTexture(series.m_fill.m_bitmapFill.m_image, series.m_fill.m_bitmapFill.m_btImageAlpha, false);
                            }
                        }
                        // IDB.H grows to at least one fill per rectangle, and each new fill comes
                        // from Fill.FJC applied to the series fill.
                        while (series.IDB.H.Count < rectCount)
                        {
                            series.IDB.H.Add(Fill.FJC(series.m_fill, true));
                        }
                        // When there are more fills than rectangles, KXD is called with the
                        // rectangle count and the surplus. For example, 5 rectangles and 7 fills
                        // give KXD(5, 2).
                        if (series.IDB.H.Count > series.IDB.C.Count)
                        {
                            for (int n = series.IDB.C.Count; n < series.IDB.H.Count; n++)
                            {
                                series.KXD(series.IDB.C.Count, series.IDB.H.Count - series.IDB.C.Count);
                            }
                        }
                        // The base colours and gradient type are saved so the highlight colours
                        // can be undone after drawing.
                        int fillCount = series.IDB.H.Count;
                        Color fillColor = series.m_fill.m_color;
                        Color gradientColor = series.m_fill.m_colorGradient;
                        GradientFill enumGradientFillType = series.m_fill.m_enumGradientFillType;
                        if (highlighted)
                        {
                            // Blink increments ar and mixes each fill's colours with ad at weight
                            // 50.0. Simple mixes them with DefaultColors.SimpleHighlightGradient
                            // instead. Any other highlight mode leaves the fills unchanged.
                            if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                ar++;
                                for (int f = 0; f < fillCount; f++)
                                {
                                    series.IDB.H[f].m_color = ExtensionsClass.CalculateGradient(fillColor, ad, 50.0);
                                    series.IDB.H[f].m_colorGradient = ExtensionsClass.CalculateGradient(gradientColor, ad, 50.0);
                                    if (series.m_fill.m_enumStyle == RectFillStyle.Bitmap)
                                    {
                                        series.IDB.H[f].m_bitmapFill.m_imageTintColor = ExtensionsClass.CalculateGradient(imageTintColor, ad, 50.0);
                                    }
                                    series.IDB.H[f].m_enumGradientFillType = enumGradientFillType;
                                }
                            }
                            else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                for (int f = 0; f < fillCount; f++)
                                {
                                    series.IDB.H[f].m_color = ExtensionsClass.CalculateGradient(fillColor, DefaultColors.SimpleHighlightGradient, 50.0);
                                    series.IDB.H[f].m_colorGradient = ExtensionsClass.CalculateGradient(gradientColor, DefaultColors.SimpleHighlightGradient, 50.0);
                                    if (series.m_fill.m_enumStyle == RectFillStyle.Bitmap)
                                    {
                                        series.IDB.H[f].m_bitmapFill.m_imageTintColor = ExtensionsClass.CalculateGradient(imageTintColor, DefaultColors.SimpleHighlightGradient, 50.0);
                                    }
                                    series.IDB.H[f].m_enumGradientFillType = enumGradientFillType;
                                }
                            }
                        }
                        // The clip starts at the graph rectangle, and the branch below may narrow
                        // it to the axis segment.
                        m_rd.SetClipRect(graphRect);
                        if (series.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
                        {
                            RectangleF segmentClip = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, height);
                            segmentClip.Intersect(graphRect);
                            m_rd.SetClipRect(segmentClip);
                            if (useStencil)
                            {
                                // The bar stencil starts from a stencil cleared with AF and 0. The
                                // bar rectangles are drawn in with the border width, and the XUC
                                // data is then cleared from it.
                                m_rd.ClearStencil(AF, 0);
                                object barStencil = m_rd.MakeRectListDrawData(series.IDB.C.ToArray(), Color.White, Color.White, default(Direction), series.m_fBorderWidth, Color.White);
                                m_rd.DrawDataAsStencil(barStencil);
                                m_rd.ClearDataFromStencil(seriesStencil);
                                DrawData.Dispose(barStencil);
                            }
                        }
                        else
                        {
                            m_rd.SetClipRect(graphRect);
                            if (useStencil)
                            {
                                m_rd.ClearStencil(AF, 0);
                                object barStencil = m_rd.MakeRectListDrawData(series.IDB.C.ToArray(), Color.White, Color.White, default(Direction), series.m_fBorderWidth, Color.White);
                                m_rd.DrawDataAsStencil(barStencil);
                                m_rd.ClearDataFromStencil(seriesStencil);
                                DrawData.Dispose(barStencil);
                            }
                        }
                        // PYC uses index i of IDB.H as the fill for index i of IDB.C, which is why
                        // the fill list was matched to the rectangle count above.
                        PYC(series.IDB.C, series.IDB.H, 0.0, series.m_fBorderWidth, series.m_colorBorder, useStencil);
                        if (useStencil)
                        {
                            m_rd.DisableStencil();
                        }
                        // The saved colours are written back to every fill and to m_fill, so the
                        // highlight colours are not left in place for later draws.
                        if (highlighted)
                        {
                            series.m_fill.m_color = fillColor;
                            series.m_fill.m_colorGradient = gradientColor;
                            for (int f = 0; f < fillCount; f++)
                            {
                                series.IDB.H[f].m_color = fillColor;
                                series.IDB.H[f].m_colorGradient = gradientColor;
                                if (series.m_fill.m_enumStyle == RectFillStyle.Bitmap)
                                {
                                    series.IDB.H[f].m_bitmapFill.m_imageTintColor = imageTintColor;
                                }
                            }
                        }
                    }
                    // Stencil data is disposed before the labels, which are drawn with no stencil.
                    DrawData.Dispose(seriesStencil);
                    for (int idx = 0; idx < rectCount; idx++)
                    {
                        RectangleF barRect = series.IDB.C[idx];
                        // Bars narrower than one pixel get no label.
                        if (barRect.Width < 1f)
                        {
                            continue;
                        }
                        // A negative stored index means the label shows the value at the
                        // rectangle's own position. For example, rectangle 2 with index -1 shows
                        // m_aValues[2].
                        int valueIndex = series.IDB.I[idx];
                        if (valueIndex < 0)
                        {
                            valueIndex = idx;
                        }
                        // No label is drawn when the label style is hidden or the value's text is
                        // null or empty.
                        if (!series.m_labelStyle.m_bVisible || series.m_aValues[valueIndex].Text == null || series.m_aValues[valueIndex].Text.Length <= 0)
                        {
                            continue;
                        }
                        double value = series.m_aValues[valueIndex].Value;
                        Alignment alignment = Alignment.Center;
                        Alignment vAlign = Alignment.Center;
                        int labelX = 0;
                        float labelY = 0f;
                        bool segmentAligned = false;
                        // Top edge: an outside label moves up with Near alignment, an inside label
                        // moves down with Far, and an Outer border adds its width. Example: bar Y
                        // 40, distance 5, Outer border width 2, outside gives labelY 33.
                        if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop)
                        {
                            labelY = MathRoutines.RoundToInt(barRect.Y);
                            if (series.m_labelStyle.m_bOutside)
                            {
                                vAlign = Alignment.Near;
                                labelY -= series.m_labelStyle.m_iDistance;
                                if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                {
                                    labelY -= series.m_labelStyle.m_border.m_fWidth;
                                }
                            }
                            else
                            {
                                vAlign = Alignment.Far;
                                labelY += series.m_labelStyle.m_iDistance;
                                if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                {
                                    labelY += series.m_labelStyle.m_border.m_fWidth;
                                }
                            }
                        }
                        else if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarCenter)
                        {
                            // Centred labels ignore the distance and border settings.
                            labelY = MathRoutines.RoundToInt(barRect.Y + barRect.Height / 2f);
                            vAlign = Alignment.Center;
                        }
                        else if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom)
                        {
                            // Bottom edge mirrors the top edge: an outside label moves down with
                            // Far alignment, an inside label moves up with Near.
                            labelY = MathRoutines.RoundToInt(barRect.Y + barRect.Height);
                            if (series.m_labelStyle.m_bOutside)
                            {
                                vAlign = Alignment.Far;
                                labelY += series.m_labelStyle.m_iDistance;
                                if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                {
                                    labelY += series.m_labelStyle.m_border.m_fWidth;
                                }
                            }
                            else
                            {
                                vAlign = Alignment.Near;
                                labelY -= series.m_labelStyle.m_iDistance;
                                if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                {
                                    labelY -= series.m_labelStyle.m_border.m_fWidth;
                                }
                            }
                        }
                        else if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentTop)
                        {
                            // Segment modes place the label from the axis segment (segmentTop and
                            // height), not from the bar. They also mark it so its clip is set to
                            // RectangleF.Empty while it is drawn.
                            segmentAligned = true;
                            labelY = segmentTop;
                            if (series.m_labelStyle.m_bOutside)
                            {
                                vAlign = Alignment.Near;
                                labelY -= series.m_labelStyle.m_iDistance;
                                if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                {
                                    labelY -= series.m_labelStyle.m_border.m_fWidth;
                                }
                            }
                            else
                            {
                                vAlign = Alignment.Far;
                                labelY += series.m_labelStyle.m_iDistance;
                                if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                {
                                    labelY += series.m_labelStyle.m_border.m_fWidth;
                                }
                            }
                        }
                        else if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentBottom)
                        {
                            segmentAligned = true;
                            labelY = segmentTop + height;
                            if (series.m_labelStyle.m_bOutside)
                            {
                                vAlign = Alignment.Far;
                                labelY += series.m_labelStyle.m_iDistance;
                                if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                {
                                    labelY += series.m_labelStyle.m_border.m_fWidth;
                                }
                            }
                            else
                            {
                                vAlign = Alignment.Near;
                                labelY -= series.m_labelStyle.m_iDistance;
                                if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                {
                                    labelY -= series.m_labelStyle.m_border.m_fWidth;
                                }
                            }
                        }
                        // Only the horizontal choice can queue a label for the deferred pass.
                        bool deferLabel = false;
                        if (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarCenter)
                        {
                            labelX = MathRoutines.RoundToInt(barRect.X + barRect.Width / 2f);
                            alignment = Alignment.Center;
                        }
                        else
                        {
                            bool atLeftEdge = false;
                            if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.None)
                            {
                                // Without stacking, the edge depends on alignment, axis reversal
                                // and the value's sign. For example, BarRight on a non-reversed
                                // axis puts the label on the left edge for value -3 and on the
                                // right edge for value 0 or more.
                                atLeftEdge = (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft && !series.DP.m_bReversed && 0.0 <= value) || (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft && series.DP.m_bReversed && value < 0.0) || (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight && series.DP.m_bReversed && 0.0 <= value) || (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight && !series.DP.m_bReversed && value < 0.0);
                            }
                            else
                            {
                                // With stacking, the value's sign is ignored and every
                                // edge-aligned label is queued.
                                atLeftEdge = (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft && !series.DP.m_bReversed) || (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight && series.DP.m_bReversed);
                                deferLabel = true;
                            }
                            if (atLeftEdge)
                            {
                                // Left edge: an outside label moves left with Near alignment, an
                                // inside label moves right with Far. The border width is truncated
                                // to int, so 1.5 adds 1.
                                labelX = MathRoutines.RoundToInt(barRect.X);
                                if (series.m_labelStyle.m_bOutside)
                                {
                                    alignment = Alignment.Near;
                                    labelX -= series.m_labelStyle.m_iDistance;
                                    if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        labelX -= (int)series.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                                else
                                {
                                    alignment = Alignment.Far;
                                    labelX += series.m_labelStyle.m_iDistance;
                                    if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        labelX += (int)series.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                            }
                            else
                            {
                                // Right edge example: X 100, width 60, outside, distance 4 and no
                                // Outer border gives labelX 164 with Far alignment.
                                labelX = MathRoutines.RoundToInt(barRect.X + barRect.Width);
                                if (series.m_labelStyle.m_bOutside)
                                {
                                    alignment = Alignment.Far;
                                    labelX += series.m_labelStyle.m_iDistance;
                                    if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        labelX += (int)series.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                                else
                                {
                                    alignment = Alignment.Near;
                                    labelX -= series.m_labelStyle.m_iDistance;
                                    if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        labelX -= (int)series.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                            }
                        }
                        // The style offset is added last, after all edge and alignment choices.
                        labelX += series.m_labelStyle.m_offset.m_iX;
                        labelY += series.m_labelStyle.m_offset.m_iY;
                        // Segment-aligned labels may sit outside the graph, so their clip is saved
                        // and then set to RectangleF.Empty. All other labels are clipped to the
                        // graph rectangle.
                        RectangleF labelSavedClip = RectangleF.Empty;
                        if (segmentAligned)
                        {
                            labelSavedClip = m_rd.GetClipRect();
                            m_rd.SetClipRect(RectangleF.Empty);
                        }
                        else
                        {
                            m_rd.SetClipRect(graphRect);
                        }
                        List<BatchTextDrawItem> labelItems = new List<BatchTextDrawItem>();
                        Font font = series.m_labelStyle.m_font;
                        // Measured bounds are cached on the value in A, with the font size in C.
                        // BG measures again only when A is empty or the stored size differs from
                        // the current font size.
                        if (series.m_aValues[valueIndex].A == RectangleF.Empty || series.m_aValues[valueIndex].C != font.Size)
                        {
                            series.m_aValues[valueIndex].A = BG(series.m_aValues[valueIndex].Text, font);
                            series.m_aValues[valueIndex].C = font.Size;
                        }
                        RectangleF textBounds = series.m_aValues[valueIndex].A;
                        BatchTextDrawItem textItem = new BatchTextDrawItem(series, null, series.m_aValues[valueIndex].Text, new Arction.RenderingDefinitions.PointFloat(labelX, labelY), font, series.m_labelStyle.m_color, alignment, vAlign, series.m_labelStyle.m_dAngle, ref textBounds);
                        PointFloat labelCenter = LQC(textItem, BG);
                        // The label rectangle is centred on the point LQC returns and sized by the
                        // measured text bounds.
                        RectangleF labelRect = new RectangleF(labelCenter.X - textBounds.Width / 2f, labelCenter.Y - textBounds.Height / 2f, textBounds.Width, textBounds.Height);
                        // The visible horizontal range comes from au and the left margin, or from
                        // viewRange.J when the earlier FE.O test on viewRange holds.
                        float visibleRight = au;
                        float visibleLeft = m_viewXY.m_iMarginLeft;
                        if (global::A.FE.O(viewRange, null))
                        {
                            visibleLeft = viewRange.J.Left;
                            visibleRight = viewRange.J.Right;
                        }
                        bool outOfView = false;
                        // A label is skipped when it lies fully left of 0, right of visibleRight,
                        // above top or below bottom. The left test differs by axis direction.
                        // Example: for labelRect 95..115 with visibleLeft 100, a non-reversed axis
                        // skips the label and a reversed axis keeps it.
                        outOfView = ((!xAxis.m_bReversed) ? (labelRect.Right < 0f || visibleRight < labelRect.Left || labelRect.Left < visibleLeft || labelRect.Bottom < top || bottom < labelRect.Top) : (labelRect.Right < 0f || visibleRight < labelRect.Left || labelRect.Right < visibleLeft || labelRect.Bottom < top || bottom < labelRect.Top));
                        if (!outOfView)
                        {
                            // Queued labels store the series, the rectangle, the saved clip and
                            // the segment flag now. Their text batch is added further down.
                            if (deferLabel)
                            {
                                deferredSeries.Add(series);
                                deferredRects.Add(labelRect);
                                deferredClips.Add(labelSavedClip);
                                deferredRestoreClip.Add(segmentAligned);
                            }
                            else
                            {
                                // The background is clipped to the segment intersected with the
                                // label rectangle. FWC receives the label fill, a flag that is
                                // true for inside labels, the angle and the border settings.
                                if (series.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
                                {
                                    RectangleF labelClip = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, height);
                                    labelClip.Intersect(labelRect);
                                    m_rd.SetClipRect(labelClip);
                                }
                                else
                                {
                                    m_rd.SetClipRect(graphRect);
                                }
                                FWC(labelRect, new PointFloat(0.5f, 0.5f), series.m_labelStyle.m_fill, !series.m_labelStyle.m_bOutside, m_viewXY.AU, series.m_labelStyle.m_dAngle, series.m_labelStyle.m_border.m_style, series.m_labelStyle.m_border.m_fWidth, series.m_labelStyle.m_border.m_color1, series.m_labelStyle.m_border.m_color2, false);
                            }
                            // Shadow text items from HFD are placed ahead of the main text in the
                            // batch.
                            if (series.m_labelStyle.m_shadow != null)
                            {
                                labelItems.AddRange(series.m_labelStyle.m_shadow.HFD(textItem));
                            }
                            labelItems.Add(textItem);
                            if (deferLabel)
                            {
                                deferredTexts.Add(labelItems);
                            }
                            else
                            {
                                // Text is clipped to the segment intersected with the graph, not
                                // with the label rectangle.
                                if (series.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
                                {
                                    RectangleF labelClip = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, height);
                                    labelClip.Intersect(graphRect);
                                    m_rd.SetClipRect(labelClip);
                                }
                                else
                                {
                                    m_rd.SetClipRect(graphRect);
                                }
                                m_rd.DrawRotatedStringBatch(labelItems, false);
                            }
                        }
                        // Only segment-aligned labels restore the clip they saved, and this
                        // happens even when the label was skipped or queued.
                        if (segmentAligned)
                        {
                            m_rd.SetClipRect(labelSavedClip);
                        }
                    }
                    m_rd.SetClipRect(savedClip);
                }
                // With no queued labels, this Y axis is finished.
                int deferredCount = deferredSeries.Count;
                if (0 >= deferredCount)
                {
                    continue;
                }
                // Third pass draws queued labels in recorded order, each one's background and then
                // its text, over the bars of every series on this axis.
                for (int d = 0; d < deferredCount; d++)
                {
                    BarSeries deferred = deferredSeries[d];
                    RectangleF labelRect = deferredRects[d];
                    List<BatchTextDrawItem> labelItems = deferredTexts[d];
                    bool restoreClip = deferredRestoreClip[d];
                    RectangleF savedClip = deferredClips[d];
                    // The background clip is the label rectangle, or its part inside the segment.
                    // The non-queued path uses the graph rectangle here.
                    if (deferred.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
                    {
                        RectangleF labelClip = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, height);
                        labelClip.Intersect(labelRect);
                        m_rd.SetClipRect(labelClip);
                    }
                    else
                    {
                        m_rd.SetClipRect(labelRect);
                    }
                    FWC(labelRect, new PointFloat(0.5f, 0.5f), deferred.m_labelStyle.m_fill, !deferred.m_labelStyle.m_bOutside, m_viewXY.AU, deferred.m_labelStyle.m_dAngle, deferred.m_labelStyle.m_border.m_style, deferred.m_labelStyle.m_border.m_fWidth, deferred.m_labelStyle.m_border.m_color1, deferred.m_labelStyle.m_border.m_color2, false);
                    // Text clip follows the same rule as for non-queued labels: the segment
                    // intersected with the graph, or the whole graph.
                    if (deferred.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
                    {
                        RectangleF labelClip = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, height);
                        labelClip.Intersect(graphRect);
                        m_rd.SetClipRect(labelClip);
                    }
                    else
                    {
                        m_rd.SetClipRect(graphRect);
                    }
                    m_rd.DrawRotatedStringBatch(labelItems, false);
                    // Only segment-aligned labels get back the clip saved when they were queued.
                    // Others leave the graph or segment clip in place.
                    if (restoreClip)
                    {
                        m_rd.SetClipRect(savedClip);
                    }
                }
            }
        }
    }
}
