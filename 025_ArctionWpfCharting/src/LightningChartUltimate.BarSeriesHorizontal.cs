/*
 * Draws the bar series that belong to one X axis, handling each Y axis in turn. For every Y axis
 * it collects the visible series that are bound to both axes and have valid values. It then gets
 * their layout from OZC, NZC and MZC and records the first and last visible limits on the X axis.
 * Drawing runs in three passes: all shadows first, then each series' filled bars, then its value
 * labels. Labels that must sit over neighbouring bars are queued and drawn after every series of
 * that Y axis. All passes share the renderer's clip rectangle and stencil, and each step saves and
 * restores them around its own use.
 */
using System;
using Arction.Wpf.Charting;
using System.Windows;
using System.Windows.Controls;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Annotations.Storage;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.ViewPie3D;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using System.ComponentModel.Composition.Primitives;
using Color = System.Drawing.Color;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Chart control. 
    /// </summary>
    public sealed partial class LightningChart : System.Windows.Controls.ContentControl, IChartNode, System.IDisposable, IWeakEventListener
    {
        /// <summary>
        /// Renders bars, shadows and labels for axisX. graphRect is the default clip area and the
        /// bounds for the outside tests. bRebuild makes each accepted series call OUD and empty its
        /// IOB.C and IOB.I lists before layout. An xRange that passes the VH.O check replaces the
        /// axis minimum and maximum with xRange.A and xRange.C. It also replaces the label left and
        /// right limits with xRange.J.
        /// </summary>
        private void RHD(Axes.AxisX axisX, System.Drawing.Rectangle graphRect, bool bRebuild, A.VH xRange = null)
        {
            // dMin and dMax are only passed on to VDD, which builds the bar clipping draw data.
            double dMin = axisX.m_dMinimum;
            double dMax = axisX.m_dMaximum;
            if (global::A.VH.O(xRange, null))
            {
                dMin = xRange.A;
                dMax = xRange.C;
            }

            // Layered is the fallback when the view has no axis layout. Only Stacked and Segmented
            // later narrow the clip to a Y axis segment.
            YAxesLayout YAxesLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
                YAxesLayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;


            // A null Y axis list gives a count of zero, so nothing is drawn.
            int yAxisCount = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
            for (int yAxisIndex = 0; yAxisIndex < yAxisCount; yAxisIndex++)
            {
                Axes.AxisY axisY = m_viewXY.m_listYAxes[yAxisIndex];
                // Rebuilt for each Y axis, so it only holds series bound to both axisX and this
                // axisY.
                List<SeriesXY.BarSeries> listSeries = new List<SeriesXY.BarSeries>();

                float fSegmentTop;
                float fSegmentHeight;
                // These segment values are overwritten for each series in the passes below. After
                // the label loop they keep the last series' values, and the deferred-label pass
                // reads them.
                axisY.GetGraphSegmentTopAndHeight(out fSegmentTop, out fSegmentHeight);

                // The longest m_aValues array among the accepted series, passed to OZC. For
                // example, series with 5 and 8 values give 8.
                int maxValueCount = 0;
                // Passed unchanged to MZC as fBarCenter.
                float fBarCenter = axisX.IPC(0, false);
                // Not reset between series, so whatever ITD leaves in it carries into the next
                // series' ITD call and its check.
                bool bInvalidValues = false;
                for (int barSeriesCount = m_viewXY.m_listBarSeries != null ? m_viewXY.m_listBarSeries.Count : 0, barSeriesIndex = 0; barSeriesIndex < barSeriesCount; barSeriesIndex++)
                {
                    SeriesXY.BarSeries barSeries = m_viewXY.m_listBarSeries[barSeriesIndex];
                    if (barSeries.m_bVisible)
                    {
                        // Calls TDC on the series when F or H is still null, before any of the
                        // axis checks.
                        if (barSeries.F == null || barSeries.H == null)
                            barSeries.TDC(m_viewXY);

                        // The DNE check runs for every visible series, even those on other axes. A
                        // failure throws and stops the whole render, with message text from DM.C.
                        if (!this.m_viewXY.DNE(barSeries))
                            throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.DM.C(31942), false);
                        // Only series whose MB is this X axis take part. The ENE check, and its
                        // exception, applies only to them.
                        if (barSeries.MB == axisX)
                        {
                            if (!this.m_viewXY.ENE(barSeries))
                                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.DM.C(32065), false);
                            // A series whose NB is another Y axis, or that has no values array, is
                            // skipped without an error.
                            if (barSeries.NB == axisY && barSeries.m_aValues != null)
                            {
                                barSeries.ITD(ref bInvalidValues);
                                if (!bInvalidValues)
                                {
                                    listSeries.Add(barSeries);
                                    if (bRebuild)
                                    {
                                        barSeries.OUD(graphRect);
                                        barSeries.IOB.C.Clear();
                                        barSeries.IOB.I.Clear();
                                    }
                                    int valueCount = barSeries.m_aValues.Length;
                                    if (valueCount > maxValueCount)
                                        maxValueCount = valueCount;
                                }
                            }
                        }
                    }
                }

                // OZC fills axisYVisibleLimits and returns visibleCount. The same list instance is
                // then stored on axisY.NL, so later changes to it show through NL.
                List<global::A.EH> axisYVisibleLimits = new List<global::A.EH>();
                int visibleCount = this.OZC(listSeries, maxValueCount, ref axisYVisibleLimits);
                axisY.NL = axisYVisibleLimits;

                int iGraphBottom = JS - m_viewXY.m_iMarginBottom;
                // layoutSize comes from NZC, using the visible count, the limits and the bottom
                // edge (JS less the view's bottom margin). MZC then receives it together with
                // fBarCenter and xRange.
                int layoutSize = NZC(axisY, visibleCount, axisYVisibleLimits, iGraphBottom);

                this.MZC(axisX, axisY, visibleCount, fBarCenter, axisYVisibleLimits, layoutSize, xRange);

                // PK and QK are cleared first, so an empty limits list leaves both null. They are
                // set again for every Y axis, so after the loop they hold the last Y axis's first
                // and last limits.
                axisX.PK = null;
                axisX.QK = null;
                if (axisYVisibleLimits.Count > 0)
                {
                    axisX.PK = axisYVisibleLimits[0];
                    axisX.QK = axisYVisibleLimits[axisYVisibleLimits.Count - 1];
                }

                // Graph edges used by the shadow outside test and the label bounds test.
                float fXL = graphRect.Left;  
                float fXR = graphRect.Right; 
                float fYT = graphRect.Top;   
                float fYB = graphRect.Bottom;

                int seriesCount = listSeries.Count;
                // Shadow pass: every listed series draws its shadow before any series draws its
                // bars, so no shadow covers another series' bars.
                for (int seriesIndex = 0; seriesIndex < seriesCount; seriesIndex++)
                {
                    SeriesXY.BarSeries barSeries = listSeries[seriesIndex];
                    barSeries.OUD(graphRect);
                    // rectCount is read after OUD, so it reflects the rectangles present once OUD
                    // has run.
                    int rectCount = barSeries.IOB.C.Count;
                    barSeries.NB.GetGraphSegmentTopAndHeight(out fSegmentTop, out fSegmentHeight);
                    DrawData drawData = null;
                    // A non-null ZKB turns on bar clipping. VDD then builds drawData from dMin,
                    // dMax and the series segment, and it is disposed at the end of this
                    // iteration.
                    bool hasBarClipping = barSeries.ZKB != null;
                    if (hasBarClipping)
                        drawData = this.VDD(barSeries, dMin, dMax, fSegmentTop, fSegmentHeight);

                    {
                        if (barSeries.m_shadow.m_bVisible)
                        {
                            // The renderer's current clip is saved here and restored after the
                            // shadow is drawn.
                            RectangleF clipRect = this.m_rd.GetClipRect();
                            this.m_rd.SetClipRect(graphRect);

                            // Array entries start at zero. A rectangle judged outside keeps its
                            // slot but gets width 0, so the indices still line up with IOB.C.
                            RectangleF[] arrayRect = new RectangleF[rectCount];
                            for (int rectIndex = 0; rectIndex < rectCount; rectIndex++)
                            {
                                RectangleF rectF = barSeries.IOB.C[rectIndex];
                                // Tests the union of the bar and its shifted shadow against
                                // graphRect on each side. Example: bar Right = 30, offset X = +5,
                                // fXL = 40. Then max(35, 30) = 35, which is less than 40, so the
                                // shadow is outside and gets width 0.
                                bool isOutside = System.Math.Max(rectF.Right + barSeries.m_shadow.m_offset.m_iX, rectF.Right) < fXL || fXR < System.Math.Min(rectF.Left, rectF.Left + barSeries.m_shadow.m_offset.m_iX) || System.Math.Max(rectF.Bottom, rectF.Bottom + barSeries.m_shadow.m_offset.m_iY) < fYT || fYB < System.Math.Min(rectF.Top, rectF.Top + barSeries.m_shadow.m_offset.m_iY);
                                if (!isOutside)
                                {
                                    arrayRect[rectIndex].X = rectF.X + barSeries.m_shadow.m_offset.m_iX;
                                    arrayRect[rectIndex].Y = rectF.Y + barSeries.m_shadow.m_offset.m_iY;
                                    arrayRect[rectIndex].Width = rectF.Width;
                                    arrayRect[rectIndex].Height = rectF.Height;
                                }
                                else
                                    arrayRect[rectIndex].Width = 0.0f;
                            }

                            // The previous shadow draw data is disposed before HOB is replaced, so
                            // a new one is built on each render.
                            DrawData.Dispose(barSeries.HOB);
                            // The shadow colour is used for fill, gradient and border, with border
                            // width 0.
                            barSeries.HOB = this.m_rd.MakeRectListDrawData(arrayRect.ToRectangleRD(), barSeries.m_shadow.m_color, barSeries.m_shadow.m_color, Direction.Left, 0.0f, barSeries.m_shadow.m_color);

                            // Clip choice: a segment clip only when the series limits Y to its
                            // stack segment and the layout is Stacked or Segmented. Every other
                            // case clips to graphRect.
                            if (barSeries.m_bLimitYToStackSegment)
                            {
                                if (YAxesLayout == YAxesLayout.Stacked || YAxesLayout == YAxesLayout.Segmented)
                                {
                                    // The segment rectangle spans the full graph width at the
                                    // segment's top and height, then is intersected with graphRect
                                    // so it never reaches past the graph.
                                    RectangleF rect = new RectangleF(graphRect.Left, fSegmentTop, graphRect.Width, fSegmentHeight);
                                    rect.Intersect(graphRect);
                                    this.m_rd.SetClipRect(rect);
                                    if (hasBarClipping)
                                    {
                                        // Draws the clip rectangle into the stencil, then removes
                                        // the VDD data from it. The temporary stencil draw data is
                                        // disposed at once. The stencil stays active until
                                        // DisableStencil after the shadow block.
                                        DrawData stencilDrawData = this.m_rd.MakeRectListDrawData(new RectangleF[1] { rect }.ToRectangleRD(), Color.White, Color.White, Direction.Left, 0.0f, Color.White);
                                        this.m_rd.DrawDataAsStencil(stencilDrawData);
                                        this.m_rd.ClearDataFromStencil(drawData);
                                        DrawData.Dispose(stencilDrawData);
                                    }
                                }
                                else
                                {
                                    this.m_rd.SetClipRect(graphRect);
                                    if (hasBarClipping)
                                    {
                                        DrawData stencilDrawData = this.m_rd.MakeRectListDrawData(new RectangleF[1] { graphRect }.ToRectangleRD(), Color.White, Color.White, Direction.Left, 0.0f, Color.White);
                                        this.m_rd.DrawDataAsStencil(stencilDrawData);
                                        this.m_rd.ClearDataFromStencil(drawData);
                                        DrawData.Dispose(stencilDrawData);
                                    }
                                }
                            }
                            else
                            {
                                this.m_rd.SetClipRect(graphRect);
                                if (hasBarClipping)
                                {
                                    DrawData stencilDrawData = this.m_rd.MakeRectListDrawData(new RectangleF[1] { graphRect }.ToRectangleRD(), Color.White, Color.White, Direction.Left, 0.0f, Color.White);
                                    this.m_rd.DrawDataAsStencil(stencilDrawData);
                                    this.m_rd.ClearDataFromStencil(drawData);
                                    DrawData.Dispose(stencilDrawData);
                                }
                            }

                            // Draws with the shadow clip and stencil active, then restores the
                            // clip saved before the shadow.
                            this.m_rd.DrawWithDrawData(barSeries.HOB);
                            this.m_rd.SetClipRect(clipRect);
                        }
                        else
                            barSeries.HOB = null;
                    }

                    // Runs whether or not a shadow was drawn, whenever bar clipping is on.
                    if (hasBarClipping)
                        this.m_rd.DisableStencil();
                    Arction.RenderingEngine.DrawData.Dispose(drawData);
                }


                {
                    // Five parallel lists for deferred labels. Each deferred label adds exactly
                    // one entry to every list under the same condition, so index i in each list
                    // refers to the same label.
                    List<List<BatchTextDrawItem>> batchTextCollect = new List<List<BatchTextDrawItem>>();
                    List<SeriesXY.BarSeries> barSeriesRenderLast = new List<SeriesXY.BarSeries>();
                    List<RectangleF> labelRectCollectRenderLast = new List<RectangleF>();
                    List<RectangleF> labelClipRectCollectRenderLast = new List<RectangleF>();
                    List<bool> labelClipCollectRenderLast = new List<bool>();

                    int labelSeriesCount = listSeries.Count;
                    // Second pass: for each series the filled bars are drawn first, then its
                    // labels. Labels that are not deferred can therefore be covered by bars of
                    // later series.
                    for (int index = 0; index < labelSeriesCount; ++index)
                    {
                        SeriesXY.BarSeries barSeries = listSeries[index];

                        barSeries.NB.GetGraphSegmentTopAndHeight(out fSegmentTop, out fSegmentHeight);

                        DrawData drawData = null;
                        bool hasBarClipping = barSeries.ZKB != null;
                        if (hasBarClipping)
                            drawData = VDD(barSeries, dMin, dMax, fSegmentTop, fSegmentHeight);

                        // The clip in effect before this series is saved and restored after its
                        // labels.
                        RectangleF rectangleF = this.m_rd.GetClipRect();
                        // The highlight state is read once and stored on the series as HB. The
                        // same value drives the colour tint and its restore below.
                        bool bIsHighlightedCapture = barSeries.IsHighlighted();

                        bool bIsHighlighted = bIsHighlightedCapture;

                        barSeries.HB = bIsHighlighted;

                        // The fill's own colours and tint are kept here so the highlight tint can
                        // be undone after drawing.
                        Color fillColor = barSeries.m_fill.m_color;
                        Color fillColorGradient = barSeries.m_fill.m_colorGradient;
                        GradientFill enumGradientFillType = barSeries.m_fill.m_enumGradientFillType;
                        Color imageTintColor = Color.White;
                        int barRectCount = barSeries.IOB.C.Count;
                        {
                            if (0 < barRectCount)
                            {
                                // For bitmap fills, a texture is created when OM is negative or
                                // the renderer reports it disposed. OM then holds the new texture.
                                if (barSeries.m_fill.m_enumStyle == RectFillStyle.Bitmap && barSeries.m_fill.m_bitmapFill != null)
                                {
                                    imageTintColor = barSeries.m_fill.m_bitmapFill.m_imageTintColor;
                                    if (barSeries.m_fill.m_bitmapFill.m_image != null)
                                    {
                                        if (barSeries.m_fill.m_bitmapFill.OM < 0 || this.m_rd.IsTextureDisposed(barSeries.m_fill.m_bitmapFill.OM))
                                            barSeries.m_fill.m_bitmapFill.OM = this.m_rd.CreateTexture(barSeries.m_fill.m_bitmapFill.m_image, barSeries.m_fill.m_bitmapFill.m_btImageAlpha, false);
                                    }
                                }
                                // Grows the per-bar fill list H to at least one entry per
                                // rectangle, using Fill.DRC copies of the series fill.
                                while (barSeries.IOB.H.Count < barRectCount)
                                    barSeries.IOB.H.Add(Fill.DRC(barSeries.m_fill, true));
                                // When H has more entries than C, PUD is called with start C.Count
                                // and the excess count. For example, C = 3 and H = 5 gives PUD(3,
                                // 2).
                                if (barSeries.IOB.H.Count > barSeries.IOB.C.Count)
                                {
                                    for (int itemIndex = barSeries.IOB.C.Count; itemIndex < barSeries.IOB.H.Count; ++itemIndex)
                                        barSeries.PUD(barSeries.IOB.C.Count, barSeries.IOB.H.Count - barSeries.IOB.C.Count);
                                }
                                int fillCount = barSeries.IOB.H.Count;
                                // Blink mixes each colour 50 with UR and increments IS once per
                                // series draw. Simple mixes 50 with DefaultColors.K. Any other
                                // highlight mode leaves the fills as they are.
                                if (bIsHighlighted)
                                {
                                    if (barSeries.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        ++this.IS;
                                        for (int itemIndex = 0; itemIndex < fillCount; ++itemIndex)
                                        {
                                            barSeries.IOB.H[itemIndex].m_color = ExtensionsClass.CalculateGradient(fillColor, UR, 50f);
                                            barSeries.IOB.H[itemIndex].m_colorGradient = ExtensionsClass.CalculateGradient(fillColorGradient, UR, 50f);
                                            if (barSeries.m_fill.m_enumStyle == RectFillStyle.Bitmap)
                                                barSeries.IOB.H[itemIndex].m_bitmapFill.m_imageTintColor = ExtensionsClass.CalculateGradient(imageTintColor, UR, 50f);

                                            barSeries.IOB.H[itemIndex].m_enumGradientFillType = enumGradientFillType;
                                        }
                                    }
                                    else if (barSeries.m_mouseHighlight == MouseOverHighlight.Simple)
                                    {
                                        for (int itemIndex = 0; itemIndex < fillCount; ++itemIndex)
                                        {
                                            barSeries.IOB.H[itemIndex].m_color = ExtensionsClass.CalculateGradient(fillColor, DefaultColors.K, 50f);
                                            barSeries.IOB.H[itemIndex].m_colorGradient = ExtensionsClass.CalculateGradient(fillColorGradient, DefaultColors.K, 50f);
                                            if (barSeries.m_fill.m_enumStyle == RectFillStyle.Bitmap)
                                                barSeries.IOB.H[itemIndex].m_bitmapFill.m_imageTintColor = ExtensionsClass.CalculateGradient(imageTintColor, DefaultColors.K, 50f);
                                            barSeries.IOB.H[itemIndex].m_enumGradientFillType = enumGradientFillType;
                                        }
                                    }
                                }

                                // Same clip rules as the shadow pass. Here, however, the stencil
                                // is cleared with SU and rebuilt from the bar rectangles
                                // themselves, including border width, before the VDD data is
                                // removed from it.
                                this.m_rd.SetClipRect(graphRect);
                                if (barSeries.m_bLimitYToStackSegment)
                                {
                                    if (YAxesLayout == YAxesLayout.Stacked || YAxesLayout == YAxesLayout.Segmented)
                                    {
                                        RectangleF rect = new RectangleF(graphRect.Left, fSegmentTop, graphRect.Width, fSegmentHeight);
                                        rect.Intersect(graphRect);
                                        this.m_rd.SetClipRect(rect);
                                        if (hasBarClipping)
                                        {
                                            this.m_rd.ClearStencil(this.SU, 0);
                                            DrawData stencilDrawData = this.m_rd.MakeRectListDrawData(barSeries.IOB.C.ToArray().ToRectangleRD(), Color.White, Color.White, Direction.Left, barSeries.m_fBorderWidth, Color.White);
                                            this.m_rd.DrawDataAsStencil(stencilDrawData);
                                            this.m_rd.ClearDataFromStencil(drawData);
                                            DrawData.Dispose(stencilDrawData);
                                        }
                                    }
                                    else
                                    {
                                        this.m_rd.SetClipRect(graphRect);
                                        if (hasBarClipping)
                                        {
                                            this.m_rd.ClearStencil(this.SU, 0);
                                            DrawData stencilDrawData = this.m_rd.MakeRectListDrawData(barSeries.IOB.C.ToArray().ToRectangleRD(), Color.White, Color.White, Direction.Left, barSeries.m_fBorderWidth, Color.White);
                                            this.m_rd.DrawDataAsStencil(stencilDrawData);
                                            this.m_rd.ClearDataFromStencil(drawData);
                                            DrawData.Dispose(stencilDrawData);
                                        }
                                    }
                                }
                                else
                                {
                                    this.m_rd.SetClipRect(graphRect);
                                    if (hasBarClipping)
                                    {
                                        this.m_rd.ClearStencil(this.SU, 0);
                                        DrawData stencilDrawData = this.m_rd.MakeRectListDrawData(barSeries.IOB.C.ToArray().ToRectangleRD(), Color.White, Color.White, Direction.Left, barSeries.m_fBorderWidth, Color.White);
                                        this.m_rd.DrawDataAsStencil(stencilDrawData);
                                        this.m_rd.ClearDataFromStencil(drawData);
                                        DrawData.Dispose(stencilDrawData);
                                    }
                                }

                                // Draws all rectangles in C with their matching fills in H, the
                                // series border width and colour, and the clipping flag.
                                this.LHD(barSeries.IOB.C, barSeries.IOB.H, 0.0, barSeries.m_fBorderWidth, barSeries.m_colorBorder, hasBarClipping);

                                if (hasBarClipping)
                                    this.m_rd.DisableStencil();

                                // Puts the saved colours back on the series fill and on every
                                // per-bar fill, so the tint from this frame does not build up on
                                // the next.
                                if (bIsHighlighted)
                                {
                                    barSeries.m_fill.m_color = fillColor;
                                    barSeries.m_fill.m_colorGradient = fillColorGradient;
                                    for (int itemIndex = 0; itemIndex < fillCount; ++itemIndex)
                                    {
                                        barSeries.IOB.H[itemIndex].m_color = fillColor;
                                        barSeries.IOB.H[itemIndex].m_colorGradient = fillColorGradient;
                                        barSeries.IOB.H[itemIndex].m_bitmapFill.m_imageTintColor = imageTintColor;
                                    }
                                }
                            }
                        }

                        // The clipping data is only needed for the bars, so it is disposed before
                        // the labels are placed.
                        DrawData.Dispose(drawData);


                        // Label loop over the same rectangles. A bar narrower than 1 pixel gets no
                        // label.
                        for (int itemIndex = 0; itemIndex < barRectCount; ++itemIndex)
                        {
                            RectangleF rectangle = barSeries.IOB.C[itemIndex];
                            if (!(rectangle.Width < 1f))
                            {
                                // IOB.I maps a rectangle to its value index. A negative entry
                                // falls back to the rectangle's own index.
                                int valueIndex = barSeries.IOB.I[itemIndex];
                                if (valueIndex < 0)
                                    valueIndex = itemIndex;
                                // A label is drawn only when the label style is visible and the
                                // value's Text is non-null and non-empty.
                                if (barSeries.m_labelStyle.m_bVisible && barSeries.m_aValues[valueIndex].Text != null && barSeries.m_aValues[valueIndex].Text.Length > 0)
                                {
                                    double dValue = barSeries.m_aValues[valueIndex].Value;
                                    Alignment justification = Alignment.Center;
                                    Alignment verticalAlignment = Alignment.Center;
                                    int x = 0;
                                    float dy = 0f;
                                    bool barTopBottomStackSegmentLeftRight = false;
                                    // BarTop starts at the rounded bar top. Outside labels move up
                                    // by the distance and inside labels move down. Example: Y =
                                    // 100.4, distance 4, Outer border width 2, outside gives dy =
                                    // 100 − 4 − 2 = 94.
                                    if (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop)
                                    {
                                        dy = MathRoutines.RoundToInt(rectangle.Y);
                                        if (barSeries.m_labelStyle.m_bOutside)
                                        {
                                            verticalAlignment = Alignment.Near;
                                            dy -= barSeries.m_labelStyle.m_iDistance;
                                            if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                                dy -= barSeries.m_labelStyle.m_border.m_fWidth;
                                        }
                                        else
                                        {
                                            verticalAlignment = Alignment.Far;
                                            dy += barSeries.m_labelStyle.m_iDistance;
                                            if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                                dy += barSeries.m_labelStyle.m_border.m_fWidth;
                                        }
                                    }
                                    else if (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarCenter)
                                    {
                                        // BarCenter uses the rounded vertical midpoint. Y = 100
                                        // and Height = 20 give dy = 110, with no distance or
                                        // border added.
                                        dy = MathRoutines.RoundToInt(rectangle.Y + rectangle.Height / 2f);
                                        verticalAlignment = Alignment.Center;
                                    }
                                    else if (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom)
                                    {
                                        // BarBottom mirrors BarTop from the bar's lower edge:
                                        // outside moves down by the distance, inside moves up.
                                        dy = MathRoutines.RoundToInt(rectangle.Y + rectangle.Height);
                                        if (barSeries.m_labelStyle.m_bOutside)
                                        {
                                            verticalAlignment = Alignment.Far;
                                            dy += barSeries.m_labelStyle.m_iDistance;
                                            if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                                dy += barSeries.m_labelStyle.m_border.m_fWidth;
                                        }
                                        else
                                        {
                                            verticalAlignment = Alignment.Near;
                                            dy -= barSeries.m_labelStyle.m_iDistance;
                                            if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                                dy -= barSeries.m_labelStyle.m_border.m_fWidth;
                                        }
                                    }
                                    else if (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentTop)
                                    {
                                        // The stack segment alignments use the Y axis segment edge
                                        // instead of the bar edge. They set the flag that lifts
                                        // the clip for this label.
                                        barTopBottomStackSegmentLeftRight = true;
                                        dy = fSegmentTop;
                                        if (barSeries.m_labelStyle.m_bOutside)
                                        {
                                            verticalAlignment = Alignment.Near;
                                            dy -= barSeries.m_labelStyle.m_iDistance;
                                            if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                                dy -= barSeries.m_labelStyle.m_border.m_fWidth;
                                        }
                                        else
                                        {
                                            verticalAlignment = Alignment.Far;
                                            dy += barSeries.m_labelStyle.m_iDistance;
                                            if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                                dy += barSeries.m_labelStyle.m_border.m_fWidth;
                                        }
                                    }
                                    else if (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentBottom)
                                    {
                                        barTopBottomStackSegmentLeftRight = true;
                                        dy = fSegmentTop + fSegmentHeight;
                                        if (barSeries.m_labelStyle.m_bOutside)
                                        {
                                            verticalAlignment = Alignment.Far;
                                            dy += barSeries.m_labelStyle.m_iDistance;
                                            if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                                dy += barSeries.m_labelStyle.m_border.m_fWidth;
                                        }
                                        else
                                        {
                                            verticalAlignment = Alignment.Near;
                                            dy -= barSeries.m_labelStyle.m_iDistance;
                                            if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                                dy -= barSeries.m_labelStyle.m_border.m_fWidth;
                                        }
                                    }
                                    // renderLast stays false for centred labels and for Overlap
                                    // stacking. Only left or right labels in other stacking modes
                                    // are deferred.
                                    bool renderLast = false;
                                    if (barSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarCenter)
                                    {
                                        // Horizontal centre, rounded. X = 10 and Width = 25 give x
                                        // = RoundToInt(22.5).
                                        x = MathRoutines.RoundToInt(rectangle.X + rectangle.Width / 2f);
                                        justification = Alignment.Center;
                                    }
                                    else
                                    {
                                        bool labelAtLeft = false;
                                        // In Overlap mode a negative value swaps the side.
                                        // Example: BarRight on a non-reversed axis with dValue =
                                        // −3 gives labelAtLeft = true. A reversed MB axis also
                                        // swaps the side.
                                        if (m_viewXY.m_barViewOptions.m_enumStacking == StackMode.Overlap)
                                        {
                                            labelAtLeft = barSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft && !barSeries.MB.m_bReversed && 0.0 <= dValue || barSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft && barSeries.MB.m_bReversed && dValue < 0.0 || barSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight && barSeries.MB.m_bReversed && 0.0 <= dValue || barSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight && !barSeries.MB.m_bReversed && dValue < 0.0;
                                        }
                                        else
                                        {
                                            // Outside Overlap mode only axis reversal swaps the
                                            // side. The label is then queued for the deferred
                                            // pass.
                                            labelAtLeft = barSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft && !barSeries.MB.m_bReversed || barSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight && barSeries.MB.m_bReversed;
                                            renderLast = true;
                                        }
                                        if (labelAtLeft)
                                        {
                                            x = MathRoutines.RoundToInt(rectangle.X);
                                            // The left edge moves outward (left) when outside and
                                            // inward when inside. The border width is truncated to
                                            // int here, so 1.5 adds 1, unlike the float dy.
                                            if (barSeries.m_labelStyle.m_bOutside)
                                            {
                                                justification = Alignment.Near;
                                                x -= barSeries.m_labelStyle.m_iDistance;
                                                if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                                    x -= (int)barSeries.m_labelStyle.m_border.m_fWidth;
                                            }
                                            else
                                            {
                                                justification = Alignment.Far;
                                                x += barSeries.m_labelStyle.m_iDistance;
                                                if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                                    x += (int)barSeries.m_labelStyle.m_border.m_fWidth;
                                            }
                                        }
                                        else
                                        {
                                            // The right edge uses the same rule mirrored: outside
                                            // moves right, inside moves left.
                                            x = MathRoutines.RoundToInt(rectangle.X + rectangle.Width);
                                            if (barSeries.m_labelStyle.m_bOutside)
                                            {
                                                justification = Alignment.Far;
                                                x += barSeries.m_labelStyle.m_iDistance;
                                                if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                                    x += (int)barSeries.m_labelStyle.m_border.m_fWidth;
                                            }
                                            else
                                            {
                                                justification = Alignment.Near;
                                                x -= barSeries.m_labelStyle.m_iDistance;
                                                if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                                    x -= (int)barSeries.m_labelStyle.m_border.m_fWidth;
                                            }
                                        }
                                    }

                                    // The style's pixel offset is added after alignment, so it
                                    // shifts every placement the same way.
                                    x += barSeries.m_labelStyle.m_offset.m_iX;
                                    dy += barSeries.m_labelStyle.m_offset.m_iY;
                                    RectangleF backUpClip = RectangleF.Empty;
                                    // Segment-edge labels save the current clip and set an empty
                                    // one, which is restored once this label is done. All others
                                    // clip to graphRect.
                                    if (barTopBottomStackSegmentLeftRight)
                                    {
                                        backUpClip = this.m_rd.GetClipRect();
                                        this.m_rd.SetClipRect(RectangleF.Empty);
                                    }
                                    else
                                        this.m_rd.SetClipRect(graphRect);
                                    List<BatchTextDrawItem> batchTextDrawItemList = new List<BatchTextDrawItem>();
                                    // The WinForms font is created with PNE when missing, and it
                                    // is used for both measuring and drawing.
                                    if (barSeries.m_labelStyle.m_font.m_fontWinforms == null)
                                        barSeries.m_labelStyle.m_font.PNE();
                                    Font fontWinforms = barSeries.m_labelStyle.m_font.m_fontWinforms;
                                    // The measured size is cached on the value in A, with the font
                                    // size in C. It is measured again with TV only when A is empty
                                    // or the font size has changed.
                                    if (barSeries.m_aValues[valueIndex].A == System.Drawing.RectangleF.Empty || barSeries.m_aValues[valueIndex].C != fontWinforms.Size)
                                    {
                                        barSeries.m_aValues[valueIndex].A = (System.Drawing.RectangleF)this.TV.Invoke(barSeries.m_aValues[valueIndex].Text, fontWinforms);
                                        barSeries.m_aValues[valueIndex].C = fontWinforms.Size;
                                    }
                                    RectangleF strSize = barSeries.m_aValues[valueIndex].A;
                                    BatchTextDrawItem batchTextDrawItem1 = new BatchTextDrawItem(barSeries, null, barSeries.m_aValues[valueIndex].Text, new PointFloat(x, dy), fontWinforms, barSeries.m_labelStyle.m_color, justification, verticalAlignment, barSeries.m_labelStyle.m_dAngle, ref strSize);
                                    // JZC gives the point used as the centre of labelRect, which
                                    // is sized from the cached measurement.
                                    PointFloat point = this.JZC(batchTextDrawItem1, this.TV);
                                    RectangleF labelRect = new RectangleF(point.X - strSize.Width / 2f, point.Y - strSize.Height / 2f, strSize.Width, strSize.Height);

                                    // Label horizontal limits default to KS and the view's left
                                    // margin. An xRange that passes the VH.O check replaces them
                                    // with its J rectangle edges.
                                    float xRightLimit = KS;
                                    float xLeftLimit = m_viewXY.m_iMarginLeft;
                                    if (global::A.VH.O(xRange, null))
                                    {
                                        xLeftLimit = (float)xRange.J.Left;
                                        xRightLimit = (float)xRange.J.Right;
                                    }
                                    // condition true means the label is skipped. On a reversed X
                                    // axis the left test uses labelRect.Right, so a label partly
                                    // past the left limit is still drawn. Example: limit 50, Left
                                    // 45, Right 80 is drawn when reversed and skipped otherwise.
                                    bool condition = false;
                                    if (axisX.m_bReversed)
                                        condition = labelRect.Right < 0f || xRightLimit < labelRect.Left || labelRect.Right < xLeftLimit || labelRect.Bottom < fYT || fYB < labelRect.Top;
                                    else
                                        condition = labelRect.Right < 0f || xRightLimit < labelRect.Left || labelRect.Left < xLeftLimit || labelRect.Bottom < fYT || fYB < labelRect.Top;
                                    if (condition == false)
                                    {
                                        // Deferred labels store their series, rectangle, saved
                                        // clip and clip flag. Their background and text are drawn
                                        // in the final pass.
                                        if (renderLast)
                                        {
                                            barSeriesRenderLast.Add(barSeries);
                                            labelRectCollectRenderLast.Add(labelRect);
                                            labelClipRectCollectRenderLast.Add(backUpClip);
                                            labelClipCollectRenderLast.Add(barTopBottomStackSegmentLeftRight);
                                        }
                                        else
                                        {
                                            // The immediate background is clipped to the segment
                                            // intersected with the label rectangle when segment
                                            // limiting applies, and to graphRect otherwise.
                                            if (barSeries.m_bLimitYToStackSegment)
                                            {
                                                if (YAxesLayout == YAxesLayout.Stacked || YAxesLayout == YAxesLayout.Segmented)
                                                {
                                                    RectangleF rect1 = new RectangleF(graphRect.Left, fSegmentTop, graphRect.Width, fSegmentHeight);
                                                    rect1.Intersect(labelRect);
                                                    this.m_rd.SetClipRect(rect1);
                                                }
                                                else
                                                    this.m_rd.SetClipRect(graphRect);
                                            }
                                            else
                                                this.m_rd.SetClipRect(graphRect);

                                            // Draws the label background and border. The inside
                                            // flag is the opposite of m_bOutside, and the label
                                            // angle comes from the style.
                                            this.BFD(labelRect, new PointFloat(0.5f, 0.5f), barSeries.m_labelStyle.m_fill, !barSeries.m_labelStyle.m_bOutside, (System.Drawing.RectangleF)m_viewXY.XCC, barSeries.m_labelStyle.m_dAngle, barSeries.m_labelStyle.m_border.m_style, barSeries.m_labelStyle.m_border.m_fWidth, barSeries.m_labelStyle.m_border.m_color1, barSeries.m_labelStyle.m_border.m_color2, false);
                                        }
                                        // Shadow text items from FXD are added before the label
                                        // itself, so the batch draws them underneath it.
                                        if (barSeries.m_labelStyle.m_shadow != null)
                                            batchTextDrawItemList.AddRange(barSeries.m_labelStyle.m_shadow.FXD(batchTextDrawItem1));
                                        batchTextDrawItemList.Add(batchTextDrawItem1);
                                        if (renderLast)
                                            batchTextCollect.Add(batchTextDrawItemList);
                                        else
                                        {
                                            // The text clip uses the segment intersected with
                                            // graphRect, not with the label rectangle as the
                                            // background did.
                                            if (barSeries.m_bLimitYToStackSegment)
                                            {
                                                if (YAxesLayout == YAxesLayout.Stacked || YAxesLayout == YAxesLayout.Segmented)
                                                {
                                                    RectangleF rect1 = new RectangleF(graphRect.Left, fSegmentTop, graphRect.Width, fSegmentHeight);
                                                    rect1.Intersect(graphRect);
                                                    this.m_rd.SetClipRect(rect1);
                                                }
                                                else
                                                    this.m_rd.SetClipRect(graphRect);
                                            }
                                            else
                                                this.m_rd.SetClipRect(graphRect);

                                            this.m_rd.DrawRotatedStringBatch(batchTextDrawItemList, false);
                                        }
                                    }
                                    // Restores the clip saved for segment-edge labels, whether or
                                    // not the label was drawn.
                                    if (barTopBottomStackSegmentLeftRight)
                                        this.m_rd.SetClipRect(backUpClip);
                                }
                            }
                        }
                        // Restores the clip that was in effect before this series.
                        this.m_rd.SetClipRect(rectangleF);
                    }

                    // Deferred labels are drawn only after every series of this Y axis has drawn
                    // its bars, so they sit on top of all of them.
                    if (0 < barSeriesRenderLast.Count)
                    {
                        int renderLastCount = barSeriesRenderLast.Count;
                        for (int index = 0; index < renderLastCount; ++index)
                        {
                            SeriesXY.BarSeries barSeries = barSeriesRenderLast[index];
                            RectangleF labelRect = labelRectCollectRenderLast[index];
                            List<BatchTextDrawItem> batchTextDrawItemList = batchTextCollect[index];
                            bool restoreClip = labelClipCollectRenderLast[index];
                            RectangleF backUpClip = labelClipRectCollectRenderLast[index];

                            // The segment values here are the ones left from the last series in
                            // the label loop, not necessarily those of the series that queued this
                            // label.
                            if (barSeries.m_bLimitYToStackSegment)
                            {
                                if (YAxesLayout == YAxesLayout.Stacked || YAxesLayout == YAxesLayout.Segmented)
                                {
                                    RectangleF rect = new RectangleF(graphRect.Left, fSegmentTop, graphRect.Width, fSegmentHeight);
                                    rect.Intersect(labelRect);
                                    this.m_rd.SetClipRect(rect);
                                }
                                else
                                    this.m_rd.SetClipRect(labelRect);
                            }
                            else
                                this.m_rd.SetClipRect(labelRect);
                            // Background drawn with the same arguments as the immediate path,
                            // under the label clip chosen just above.
                            this.BFD(labelRect, new PointFloat(0.5f, 0.5f), barSeries.m_labelStyle.m_fill, !barSeries.m_labelStyle.m_bOutside, (System.Drawing.RectangleF)m_viewXY.XCC, barSeries.m_labelStyle.m_dAngle, barSeries.m_labelStyle.m_border.m_style, barSeries.m_labelStyle.m_border.m_fWidth, barSeries.m_labelStyle.m_border.m_color1, barSeries.m_labelStyle.m_border.m_color2, false);

                            // The text clip uses the segment intersected with graphRect, or
                            // graphRect alone, as in the immediate path.
                            if (barSeries.m_bLimitYToStackSegment)
                            {
                                if (YAxesLayout == YAxesLayout.Stacked || YAxesLayout == YAxesLayout.Segmented)
                                {
                                    RectangleF rect = new RectangleF(graphRect.Left, fSegmentTop, graphRect.Width, fSegmentHeight);
                                    rect.Intersect(graphRect);
                                    this.m_rd.SetClipRect(rect);
                                }
                                else
                                    this.m_rd.SetClipRect(graphRect);
                            }
                            else
                                this.m_rd.SetClipRect(graphRect);

                            this.m_rd.DrawRotatedStringBatch(batchTextDrawItemList, false);
                            // Restores the clip recorded for segment-edge labels. Other deferred
                            // labels leave the graph clip in place.
                            if (restoreClip)
                                this.m_rd.SetClipRect(backUpClip);
                        }
                    }
                }
            }
        }
    }
}
