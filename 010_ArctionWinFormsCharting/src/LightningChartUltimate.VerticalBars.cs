/*
 * Lays out and draws the bar series of an XY view for one X axis, treating each Y axis in turn as
 * a separate group of series. For each Y axis it collects the visible series bound to both axes,
 * lets RQC, NQC and MQC rebuild their bar geometry, and stores the resulting groups on the axis.
 * Drawing then makes three passes over the collected series: shadows, then fills with borders and
 * labels, then labels held back because their bars are stacked. The renderer m_rd holds clip and
 * stencil state across these passes, so each pass sets its own clip and turns off any stencil it
 * enabled before moving on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewXY;
using Rectangle = System.Drawing.Rectangle;
using RectangleF = System.Drawing.RectangleF;

namespace Arction.WinForms.Charting
{
    /// <summary>
    ///	Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode, IDisposable
    {
        /// <summary>
        /// Draws all visible bar series bound to xAxis, one Y axis at a time. For each axis it
        /// draws shadows, then fills, then labels. When valueRange is given it replaces the axis
        /// minimum and maximum. Each series' bar rectangles and index list are cleared before
        /// layout (when resetBars is true, after its rectangles are kept as rendered).
        /// </summary>
        private void UYC(Arction.WinForms.Charting.Axes.AxisX xAxis, Rectangle graphArea, bool resetBars, A.FE valueRange = null)
        {
            // Both are overwritten for each Y axis by GetGraphSegmentTopAndHeight. They hold that
            // axis' vertical band in graph coordinates, which is used for MQC layout, segment
            // clipping and segment-aligned labels.
            float segmentTop = 0.0f;
            float segmentHeight = 0.0f;
            // The X range used by RQC and by the XUC clip data below; it is the X axis' own range
            // unless a valueRange is supplied.
            double minimum = xAxis.m_dMinimum;
            double maximum = xAxis.m_dMaximum;
            if (null != valueRange)
            {
                minimum = valueRange.A;
                maximum = valueRange.C;
            }
            // The clip in effect on entry. The shadow and fill passes restore it so that drawing
            // after this method sees the same clip it started with.
            RectangleF savedClip = m_rd.GetClipRect();
            // A null Y axis list counts as zero axes, so nothing is laid out or drawn.
            int yAxisCount = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
            // Series are matched to the current Y axis inside this loop, so a series is laid out
            // and drawn only during the iteration for its own Y axis.
            for (int yIndex = 0; yIndex < yAxisCount; yIndex++)
            {
                Arction.WinForms.Charting.Axes.AxisY yAxis = m_viewXY.m_listYAxes[yIndex];
                yAxis.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                List<Arction.WinForms.Charting.SeriesXY.BarSeries> barSeriesList = new List<Arction.WinForms.Charting.SeriesXY.BarSeries>();
                int maxValueCount = 0;
                // PJE maps the value 0.0 into this axis' segment, and the result is handed to MQC
                // together with the segment band.
                float zeroLevel = yAxis.PJE(0.0, segmentTop, segmentHeight);
                // This flag is shared by every series on this axis and is passed by reference to
                // TAE, which decides whether the current series is left out.
                bool skip = false;
                int seriesCount = m_viewXY.m_listBarSeries != null ? m_viewXY.m_listBarSeries.Count : 0;
                for (int seriesIndex = 0; seriesIndex < seriesCount; seriesIndex++)
                {
                    Arction.WinForms.Charting.SeriesXY.BarSeries series = m_viewXY.m_listBarSeries[seriesIndex];
                    if (series.m_bVisible)
                    {
                        // YEC runs only when PAE returns false for this view, and it runs before
                        // the axis checks below.
                        if (!series.PAE(m_viewXY))
                        {
                            series.YEC(m_viewXY);
                        }
                        // If RND fails, a ChartException ends the whole draw. Y axes handled in
                        // earlier iterations have already been drawn by then.
                        if (!m_viewXY.RND(series))
                        {
                            throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(27493), false);
                        }
                        // Only series whose DP is the X axis being drawn go on to the SND check.
                        // Series on other X axes are passed over without any check.
                        if (series.DP == xAxis)
                        {
                            if (!m_viewXY.SND(series))
                            {
                                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(27610), false);
                            }
                            // A series on this Y axis with a null values array is silently left
                            // out rather than treated as an error.
                            if (series.EP == yAxis && series.m_aValues != null)
                            {
                                series.TAE(ref skip);
                                if (!skip)
                                {
                                    barSeriesList.Add(series);
                                    if (resetBars)
                                    {
                                        series.JXD(graphArea);
                                    }
                                    // Both lists are emptied so that the layout calls below
                                    // rebuild them from nothing. The label pass later reads IDB.I
                                    // at every index of IDB.C, so the rebuilt IDB.I must be at
                                    // least as long as IDB.C.
                                    series.IDB.C.Clear();
                                    series.IDB.I.Clear();
                                    // maxValueCount ends up as the longest values array among the
                                    // collected series. For example, lengths 5, 12 and 8 give 12,
                                    // which is passed to RQC.
                                    int valueCount = series.m_aValues.Length;
                                    if (valueCount > maxValueCount)
                                    {
                                        maxValueCount = valueCount;
                                    }
                                }
                            }
                        }
                    }
                }
                List<A.OD> groups = new List<A.OD>();
                // RQC fills groups through its ref parameter and returns the group count, working
                // from the collected series and the chosen X range.
                int groupCount = RQC(barSeriesList, maxValueCount, ref groups, minimum, maximum);
                // The axis keeps a reference to this same list, so anything the calls below do to
                // groups is also seen through yAxis.CAC.
                yAxis.CAC = groups;
                // NQC returns slotCount from the X axis, the group count and valueRange; MQC then
                // uses it together with the segment band and zeroLevel.
                int slotCount = NQC(xAxis, groupCount, groups, valueRange);
                MQC(xAxis, segmentTop, segmentHeight, yAxis, slotCount, groupCount, zeroLevel, groups);
                // Both fields are cleared first so an axis with no groups this time does not keep
                // groups left over from an earlier render. Otherwise they are set to the first and
                // last group.
                yAxis.KYB = null;
                yAxis.LYB = null;
                if (groupCount > 0)
                {
                    yAxis.KYB = groups[0];
                    yAxis.LYB = groups[groups.Count - 1];
                }
                // The graph area edges, stored as floats for the shadow overlap test and the label
                // visibility test.
                float left = graphArea.Left;
                float right = graphArea.Right;
                float top = graphArea.Top;
                float bottom = graphArea.Bottom;
                // Layered is the default when the view has no axis layout object. Only Stacked and
                // Segmented turn on the per-segment clipping below.
                YAxesLayout yAxesLayout = YAxesLayout.Layered;
                if (null != m_viewXY.m_axisLayout)
                {
                    yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
                }
                int barCount = barSeriesList.Count;
                // First pass: draws the shadow of every collected series before any bar fill, so
                // no shadow can cover a bar drawn in the next pass.
                for (int barIndex = 0; barIndex < barCount; barIndex++)
                {
                    Arction.WinForms.Charting.SeriesXY.BarSeries barSeries = barSeriesList[barIndex];
                    barSeries.JXD(graphArea);
                    object clipData = null;
                    // A non-null XJB turns on stencil clipping for this series. The stencil is
                    // reset to 0, VL is written into it, and the clip data built by XUC from the
                    // series, X range and segment is cleared from it further down.
                    bool hasClip = barSeries.XJB != null;
                    if (hasClip)
                    {
                        clipData = XUC(barSeries, minimum, maximum, segmentTop, segmentHeight);
                        m_rd.ClearStencil(AF, 0);
                        m_rd.DrawDataAsStencil(VL);
                    }
                    if (barSeries.m_shadow.m_bVisible)
                    {
                        m_rd.SetClipRect(graphArea);
                        RectangleF[] shadowRects = new RectangleF[barSeries.IDB.C.Count];
                        RectangleF rect;
                        for (int rectIndex = 0; rectIndex < barSeries.IDB.C.Count; rectIndex++)
                        {
                            rect = barSeries.IDB.C[rectIndex];
                            // Keeps an entry only if the combined span of the bar and its shifted
                            // shadow overlaps the graph area. For example, with a graph Left of
                            // 50, a bar spanning 10..40 and an X offset of 5, the right edge is
                            // max(45, 40) = 45, which is less than 50, so the entry is dropped.
                            if (Math.Max(rect.Right + barSeries.m_shadow.m_offset.m_iX, rect.Right) < left || right < Math.Min(rect.Left, rect.Left + barSeries.m_shadow.m_offset.m_iX) || Math.Max(rect.Bottom, rect.Bottom + barSeries.m_shadow.m_offset.m_iY) < top || bottom < Math.Min(rect.Top, rect.Top + barSeries.m_shadow.m_offset.m_iY))
                            {
                                // A dropped entry keeps its slot with zero width instead of being
                                // removed, so shadowRects stays index-aligned with IDB.C.
                                shadowRects[rectIndex].Width = 0f;
                                continue;
                            }
                            // The shadow is the bar rectangle moved by the integer shadow offset,
                            // with the same width and height.
                            shadowRects[rectIndex].X = rect.X + barSeries.m_shadow.m_offset.m_iX;
                            shadowRects[rectIndex].Y = rect.Y + barSeries.m_shadow.m_offset.m_iY;
                            shadowRects[rectIndex].Width = rect.Width;
                            shadowRects[rectIndex].Height = rect.Height;
                        }
                        // The previous shadow draw data is released before it is replaced. The new
                        // object stays on the series in GDB after this pass.
                        Arction.RenderingEngine.DrawData.Dispose(barSeries.GDB);
                        // The shadow color is passed for every color argument, so the shadow is
                        // drawn in a single color.
                        barSeries.GDB = m_rd.MakeRectListDrawData(shadowRects, barSeries.m_shadow.m_color, barSeries.m_shadow.m_color, default(Direction), 0f, barSeries.m_shadow.m_color);
                        // Picks the clip. With segment limiting under a Stacked or Segmented
                        // layout, the clip is the axis band intersected with the graph area; in
                        // every other case it is the graph area.
                        if (barSeries.m_bLimitYToStackSegment)
                        {
                            if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
                            {
                                RectangleF segmentRect = new RectangleF(graphArea.Left, segmentTop, graphArea.Width, segmentHeight);
                                segmentRect.Intersect(graphArea);
                                m_rd.SetClipRect(segmentRect);
                                if (hasClip)
                                {
                                    // With stencil clipping on, the clip rectangle is written into
                                    // the stencil and the XUC clip data is then cleared from it
                                    // before the shadow is drawn.
                                    object stencilData = m_rd.MakeRectListDrawData(new RectangleF[1]
                                    {
                                        segmentRect
                                    }, Color.White, Color.White, default(Direction), 0f, Color.White);
                                    m_rd.DrawDataAsStencil(stencilData);
                                    m_rd.ClearDataFromStencil(clipData);
                                    Arction.RenderingEngine.DrawData.Dispose(stencilData);
                                }
                            }
                            else
                            {
                                m_rd.SetClipRect(graphArea);
                                if (hasClip)
                                {
                                    object stencilData2 = m_rd.MakeRectListDrawData(new RectangleF[1]
                                    {
                                        graphArea
                                    }, Color.White, Color.White, default(Direction), 0f, Color.White);
                                    m_rd.DrawDataAsStencil(stencilData2);
                                    m_rd.ClearDataFromStencil(clipData);
                                    Arction.RenderingEngine.DrawData.Dispose(stencilData2);
                                }
                            }
                        }
                        else
                        {
                            m_rd.SetClipRect(graphArea);
                            if (hasClip)
                            {
                                object stencilData3 = m_rd.MakeRectListDrawData(new RectangleF[1]
                                {
                                    graphArea
                                }, Color.White, Color.White, default(Direction), 0f, Color.White);
                                m_rd.DrawDataAsStencil(stencilData3);
                                m_rd.ClearDataFromStencil(clipData);
                                Arction.RenderingEngine.DrawData.Dispose(stencilData3);
                            }
                        }
                        // Draws the shadow rectangles and then puts back the clip that was in
                        // effect on entry.
                        m_rd.DrawWithDrawData(barSeries.GDB);
                        m_rd.SetClipRect(savedClip);
                    }
                    else
                    {
                        // When the shadow is hidden, any shadow draw data kept from an earlier
                        // render is released and the field is set to null.
                        Arction.RenderingEngine.DrawData.Dispose(barSeries.GDB);
                        barSeries.GDB = null;
                    }
                    // The stencil is turned off and the XUC data is released for each series, so
                    // the next series starts with its own stencil state.
                    if (hasClip)
                    {
                        m_rd.DisableStencil();
                    }
                    Arction.RenderingEngine.DrawData.Dispose(clipData);
                }
                // These five lists run in parallel: index i in each describes the same held-back
                // label. Entries are added together, and only for labels that pass the visibility
                // test.
                List<List<BatchTextDrawItem>> deferredTextBatches = new List<List<Arction.RenderingDefinitions.BatchTextDrawItem>>();
                List<Arction.WinForms.Charting.SeriesXY.BarSeries> deferredSeries = new List<Arction.WinForms.Charting.SeriesXY.BarSeries>();
                List<RectangleF> deferredLabelRects = new List<RectangleF>();
                List<RectangleF> deferredClipRects = new List<RectangleF>();
                List<bool> deferredRestoreClip = new List<bool>();
                // Second pass: for each series, draws the bar fills and borders, then that series'
                // labels, unless a label is held back for the final pass.
                for (int barIndex = 0; barIndex < barCount; barIndex++)
                {
                    Arction.WinForms.Charting.SeriesXY.BarSeries barSeries = barSeriesList[barIndex];
                    object clipData = null;
                    bool hasClip = barSeries.XJB != null;
                    if (hasClip)
                    {
                        // The XUC clip data is built again for this pass and released once the
                        // fills are drawn.
                        clipData = XUC(barSeries, minimum, maximum, segmentTop, segmentHeight);
                    }
                    int rectCount = barSeries.IDB.C.Count;
                    // A series with no rectangles skips fill drawing. Its label loop then runs
                    // zero times.
                    if (0 < rectCount)
                    {
                        bool highlighted = barSeries.IsHighlighted();
                        _ = barSeries.m_colorBorder;
                        if (highlighted)
                        {
                            _ = ExtensionsClass.CalculateGradient(barSeries.m_colorBorder, Color.Black, 50.0);
                        }
                        barSeries.AB = highlighted;
                        // A bitmap fill gets a texture only when its index J is negative or the
                        // renderer reports that texture as disposed. Otherwise the existing
                        // texture is reused.
                        if (barSeries.m_fill.m_enumStyle == RectFillStyle.Bitmap && barSeries.m_fill.m_bitmapFill.m_image != null && (barSeries.m_fill.m_bitmapFill.J < 0 || m_rd.IsTextureDisposed(barSeries.m_fill.m_bitmapFill.J)))
                        {
                            barSeries.m_fill.m_bitmapFill.J = m_rd.CreateTexture(barSeries.m_fill.m_bitmapFill.m_image, barSeries.m_fill.m_bitmapFill.m_btImageAlpha, false);
                        }
                        // Makes sure there is at least one per-bar Fill for each rectangle. Each
                        // new Fill comes from FJC applied to the series fill.
                        while (barSeries.IDB.H.Count < rectCount)
                        {
                            barSeries.IDB.H.Add(Fill.FJC(barSeries.m_fill, true));
                        }
                        // Any DrawData held in T or U is marked as having stale vertex data,
                        // because the bar rectangles were rebuilt in this render.
                        foreach (Fill item in barSeries.IDB.H)
                        {
                            if (item.T is DrawData)
                            {
                                item.T.MarkVertexDataDirty();
                            }

                            if (item.U is DrawData)
                            {
                                item.U.MarkVertexDataDirty();
                            }
                        }

                        // When there are more per-bar fills than rectangles, KXD is called with
                        // the rectangle count and the size of the surplus.
                        if (barSeries.IDB.H.Count > barSeries.IDB.C.Count)
                        {
                            for (int fillIndex = barSeries.IDB.C.Count; fillIndex < barSeries.IDB.H.Count; fillIndex++)
                            {
                                barSeries.KXD(barSeries.IDB.C.Count, barSeries.IDB.H.Count - barSeries.IDB.C.Count);
                            }
                        }
                        // The series' base fill colors and gradient settings are captured here.
                        // They are used for highlight tinting and to restore the per-bar fills
                        // after drawing.
                        int fillCount = barSeries.IDB.H.Count;
                        Color fillColor = barSeries.m_fill.m_color;
                        Color gradientColor = barSeries.m_fill.m_colorGradient;
                        Color tintColor = barSeries.m_fill.m_bitmapFill.m_imageTintColor;
                        double gradientDirection = barSeries.m_fill.m_dGradientDirection;
                        GradientFill gradientFillType = barSeries.m_fill.m_enumGradientFillType;
                        // While highlighted, Blink increments ar and blends every per-bar color
                        // toward ad, and Simple blends toward SimpleHighlightGradient, both with
                        // 50.0 as the blend amount. Any other highlight mode leaves the colors
                        // unchanged.
                        if (highlighted)
                        {
                            if (barSeries.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                ar++;
                                for (int fillIndex = 0; fillIndex < fillCount; fillIndex++)
                                {
                                    barSeries.IDB.H[fillIndex].m_color = ExtensionsClass.CalculateGradient(fillColor, ad, 50.0);
                                    barSeries.IDB.H[fillIndex].m_colorGradient = ExtensionsClass.CalculateGradient(gradientColor, ad, 50.0);
                                    barSeries.IDB.H[fillIndex].m_bitmapFill.m_imageTintColor = ExtensionsClass.CalculateGradient(tintColor, ad, 50.0);
                                    barSeries.IDB.H[fillIndex].m_enumGradientFillType = gradientFillType;
                                }
                            }
                            else if (barSeries.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                for (int fillIndex = 0; fillIndex < fillCount; fillIndex++)
                                {
                                    barSeries.IDB.H[fillIndex].m_color = ExtensionsClass.CalculateGradient(fillColor, DefaultColors.SimpleHighlightGradient, 50.0);
                                    barSeries.IDB.H[fillIndex].m_colorGradient = ExtensionsClass.CalculateGradient(gradientColor, DefaultColors.SimpleHighlightGradient, 50.0);
                                    barSeries.IDB.H[fillIndex].m_bitmapFill.m_imageTintColor = ExtensionsClass.CalculateGradient(tintColor, DefaultColors.SimpleHighlightGradient, 50.0);
                                    barSeries.IDB.H[fillIndex].m_enumGradientFillType = gradientFillType;
                                }
                            }
                        }
                        // Saves every per-bar gradient direction. Then, for entries whose IDB.F
                        // value is negative, it sets the direction to 360 minus the series
                        // direction mod 360. For example, 90 becomes 270, 450 also becomes 270,
                        // and 0 becomes 360. IDB.F must have at least one entry per fill.
                        int directionCount = barSeries.IDB.H.Count;
                        List<double> savedDirections = null;
                        if (0 < directionCount)
                        {
                            savedDirections = new List<double>(directionCount);
                            for (int fillIndex = 0; fillIndex < directionCount; fillIndex++)
                            {
                                savedDirections.Add(barSeries.IDB.H[fillIndex].m_dGradientDirection);
                            }
                            for (int fillIndex = 0; fillIndex < directionCount; fillIndex++)
                            {
                                if (barSeries.IDB.F[fillIndex] < 0.0)
                                {
                                    barSeries.IDB.H[fillIndex].m_dGradientDirection = 360.0 - gradientDirection % 360.0;
                                }
                            }
                        }
                        // Uses the same clip choice as the shadow pass. With stencil clipping on,
                        // the stencil is reset, the bar rectangles (including the border width)
                        // are written into it, and the XUC area is cleared from it.
                        if (barSeries.m_bLimitYToStackSegment)
                        {
                            if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
                            {
                                RectangleF segmentRect = new RectangleF(graphArea.Left, segmentTop, graphArea.Width, segmentHeight);
                                segmentRect.Intersect(graphArea);
                                m_rd.SetClipRect(segmentRect);
                                if (hasClip)
                                {
                                    m_rd.ClearStencil(AF, 0);
                                    object stencilData = m_rd.MakeRectListDrawData(barSeries.IDB.C.ToArray(), Color.White, Color.White, default(Direction), barSeries.m_fBorderWidth, Color.White);
                                    m_rd.DrawDataAsStencil(stencilData);
                                    m_rd.ClearDataFromStencil(clipData);
                                    Arction.RenderingEngine.DrawData.Dispose(stencilData);
                                }
                            }
                            else
                            {
                                m_rd.SetClipRect(graphArea);
                                if (hasClip)
                                {
                                    m_rd.ClearStencil(AF, 0);
                                    object stencilData2 = m_rd.MakeRectListDrawData(barSeries.IDB.C.ToArray(), Color.White, Color.White, default(Direction), barSeries.m_fBorderWidth, Color.White);
                                    m_rd.DrawDataAsStencil(stencilData2);
                                    m_rd.ClearDataFromStencil(clipData);
                                    Arction.RenderingEngine.DrawData.Dispose(stencilData2);
                                }
                            }
                        }
                        else
                        {
                            m_rd.SetClipRect(graphArea);
                            if (hasClip)
                            {
                                m_rd.ClearStencil(AF, 0);
                                object stencilData3 = m_rd.MakeRectListDrawData(barSeries.IDB.C.ToArray(), Color.White, Color.White, default(Direction), barSeries.m_fBorderWidth, Color.White);
                                m_rd.DrawDataAsStencil(stencilData3);
                                m_rd.ClearDataFromStencil(clipData);
                                Arction.RenderingEngine.DrawData.Dispose(stencilData3);
                            }
                        }
                        // PYC draws the rectangles in IDB.C with the matching per-bar fills and
                        // the series border, and is told whether the stencil is in use.
                        PYC(barSeries.IDB.C, barSeries.IDB.H, 0.0, barSeries.m_fBorderWidth, barSeries.m_colorBorder, hasClip);
                        if (hasClip)
                        {
                            m_rd.DisableStencil();
                        }
                        // Puts back the saved directions so the mirrored angles apply only to this
                        // draw.
                        if (savedDirections != null)
                        {
                            for (int fillIndex = 0; fillIndex < directionCount; fillIndex++)
                            {
                                barSeries.IDB.H[fillIndex].m_dGradientDirection = savedDirections[fillIndex];
                            }
                        }
                        // Puts back the un-highlighted colors on the per-bar fills, so the tint
                        // does not build up over repeated renders.
                        if (highlighted)
                        {
                            barSeries.m_fill.m_color = fillColor;
                            barSeries.m_fill.m_colorGradient = gradientColor;
                            for (int fillIndex = 0; fillIndex < fillCount; fillIndex++)
                            {
                                barSeries.IDB.H[fillIndex].m_color = fillColor;
                                barSeries.IDB.H[fillIndex].m_colorGradient = gradientColor;
                                barSeries.IDB.H[fillIndex].m_bitmapFill.m_imageTintColor = tintColor;
                            }
                        }
                    }
                    // Before the labels are placed, the clip is set to Rectangle.Empty. Each label
                    // then sets the clip it needs.
                    Arction.RenderingEngine.DrawData.Dispose(clipData);
                    m_rd.SetClipRect(Rectangle.Empty);
                    for (int rectIndex = 0; rectIndex < rectCount; rectIndex++)
                    {
                        RectangleF barRect = barSeries.IDB.C[rectIndex];
                        // IDB.I maps a rectangle to its value, and a negative entry falls back to
                        // the rectangle's own index. For example, I = [-1, 7] makes rectangle 0
                        // use value 0 and rectangle 1 use value 7.
                        int valueIndex = barSeries.IDB.I[rectIndex];
                        if (valueIndex < 0)
                        {
                            valueIndex = rectIndex;
                        }
                        // Labels are skipped when label display is off or when the value's text is
                        // null or empty.
                        if (!barSeries.m_labelStyle.m_bVisible || barSeries.m_aValues[valueIndex].Text == null || barSeries.m_aValues[valueIndex].Text.Length <= 0)
                        {
                            continue;
                        }
                        Font font = barSeries.m_labelStyle.m_font;
                        // The text size is cached on the value together with the font size it was
                        // measured at. It is recomputed with BG when the cache is empty or the
                        // font size has changed, for example from 9 to 10.
                        if (barSeries.m_aValues[valueIndex].A == RectangleF.Empty || barSeries.m_aValues[valueIndex].C != font.Size)
                        {
                            barSeries.m_aValues[valueIndex].A = (RectangleF)BG(barSeries.m_aValues[valueIndex].Text, font);
                            barSeries.m_aValues[valueIndex].C = font.Size;
                        }
                        RectangleF textRect = barSeries.m_aValues[valueIndex].A;
                        // For a non-zero angle (mod 360), the width and height become the extents
                        // that RotateRect reports for the rotated text. Angles of 0, 360 or 720
                        // keep the unrotated size.
                        if (barSeries.m_labelStyle.m_dAngle % 360.0 != 0.0)
                        {
                            float angleRadians = SharpDX.MathUtil.DegreesToRadians((float)barSeries.m_labelStyle.m_dAngle);
                            RenderingEngineBase.RotateRect(textRect.Width, textRect.Height, angleRadians, out var maxX, out var minX, out var maxY, out var minY);
                            textRect.Width = maxX - minX;
                            textRect.Height = maxY - minY;
                        }
                        double value = barSeries.m_aValues[valueIndex].Value;
                        Alignment horizontalAlign = Alignment.Center;
                        Alignment verticalAlign = Alignment.Center;
                        int labelX = 0;
                        float labelY = 0f;
                        bool segmentAligned = false;
                        bool deferred = false;
                        if (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarCenter)
                        {
                            labelY = MathRoutines.RoundToInt(barRect.Y + barRect.Height / 2f);
                            verticalAlign = Alignment.Center;
                        }
                        else if (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop || barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom)
                        {
                            bool placeAtTop = false;
                            int distance = barSeries.m_labelStyle.m_iDistance;
                            float borderWidth = barSeries.m_labelStyle.m_border.m_fWidth;
                            // Under stacking modes other than None and Stack, top or bottom
                            // placement depends only on the alignment and whether the axis is
                            // reversed. Under None or Stack, a negative value also flips it. For
                            // example, BarTop on a non-reversed axis with the value -3 places the
                            // label at the bottom edge.
                            if (m_viewXY.m_barViewOptions.m_enumStacking != BarsStacking.None && m_viewXY.m_barViewOptions.m_enumStacking != BarsStacking.Stack)
                            {
                                placeAtTop = ((barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop && !barSeries.EP.m_bReversed) || (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom && barSeries.EP.m_bReversed));
                            }
                            else
                            {
                                placeAtTop = (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop && !barSeries.EP.m_bReversed && 0.0 <= value)
                                    || (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop && barSeries.EP.m_bReversed && value < 0.0)
                                    || (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom && barSeries.EP.m_bReversed && 0.0 <= value)
                                    || (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom && !barSeries.EP.m_bReversed && value < 0.0);
                            }
                            // Labels aligned to the bar top or bottom under any stacking mode
                            // other than None are held back until all fills of this axis are
                            // drawn, so a later series' fill cannot paint over them.
                            deferred = (m_viewXY.m_barViewOptions.m_enumStacking != BarsStacking.None);
                            if (placeAtTop)
                            {
                                labelY = MathRoutines.RoundToInt(barRect.Y);
                            }
                            else
                            {
                                // At the bottom edge, the distance and border width are negated so
                                // the shifts below move the other way. For example, with Y=100,
                                // height 50, text height 12 and distance 4, an outside label ends
                                // at 150+12+4 = 166, and an inside label ends at 150-12-4 = 134.
                                labelY = MathRoutines.RoundToInt(barRect.Y + barRect.Height);
                                if (!barSeries.m_labelStyle.m_bOutside)
                                {
                                    labelY -= textRect.Height;
                                }
                                else
                                {
                                    labelY += textRect.Height;
                                }
                                distance = -distance;
                                borderWidth = 0f - borderWidth;
                            }
                            // Outside labels sit beyond the edge and inside labels sit within the
                            // bar. An outer border adds its width to the gap.
                            if (barSeries.m_labelStyle.m_bOutside)
                            {
                                verticalAlign = Alignment.Near;
                                labelY -= distance;
                                if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                {
                                    labelY -= borderWidth;
                                }
                            }
                            else
                            {
                                verticalAlign = Alignment.Far;
                                labelY += distance;
                                if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                {
                                    labelY += borderWidth;
                                }
                            }
                        }
                        else if (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentTop)
                        {
                            // The label is positioned against the Y axis' segment band instead of
                            // the bar, and the clip is lifted for it below.
                            segmentAligned = true;
                            labelY = segmentTop;
                            if (barSeries.m_labelStyle.m_bOutside)
                            {
                                verticalAlign = Alignment.Near;
                                labelY -= barSeries.m_labelStyle.m_iDistance;
                                if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                {
                                    labelY -= barSeries.m_labelStyle.m_border.m_fWidth;
                                }
                            }
                            else
                            {
                                verticalAlign = Alignment.Far;
                                labelY += barSeries.m_labelStyle.m_iDistance;
                                if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                {
                                    labelY += barSeries.m_labelStyle.m_border.m_fWidth;
                                }
                            }
                        }
                        else if (barSeries.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentBottom)
                        {
                            segmentAligned = true;
                            labelY = segmentTop + segmentHeight;
                            if (barSeries.m_labelStyle.m_bOutside)
                            {
                                verticalAlign = Alignment.Far;
                                labelY += barSeries.m_labelStyle.m_iDistance;
                                if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                {
                                    labelY += barSeries.m_labelStyle.m_border.m_fWidth;
                                }
                            }
                            else
                            {
                                verticalAlign = Alignment.Near;
                                labelY -= barSeries.m_labelStyle.m_iDistance;
                                if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                {
                                    labelY -= barSeries.m_labelStyle.m_border.m_fWidth;
                                }
                            }
                        }
                        // Horizontal placement follows the same inside/outside rule. Here the
                        // border width is truncated to an int, so a border of 1.5 adds 1.
                        if (barSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft)
                        {
                            labelX = MathRoutines.RoundToInt(barRect.X);
                            if (barSeries.m_labelStyle.m_bOutside)
                            {
                                horizontalAlign = Alignment.Near;
                                labelX -= barSeries.m_labelStyle.m_iDistance;
                                if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                {
                                    labelX -= (int)barSeries.m_labelStyle.m_border.m_fWidth;
                                }
                            }
                            else
                            {
                                horizontalAlign = Alignment.Far;
                                labelX += barSeries.m_labelStyle.m_iDistance;
                                if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                {
                                    labelX += (int)barSeries.m_labelStyle.m_border.m_fWidth;
                                }
                            }
                        }
                        else if (barSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarCenter)
                        {
                            labelX = MathRoutines.RoundToInt(barRect.X + barRect.Width / 2f);
                            horizontalAlign = Alignment.Center;
                        }
                        else if (barSeries.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight)
                        {
                            labelX = MathRoutines.RoundToInt(barRect.X + barRect.Width);
                            if (barSeries.m_labelStyle.m_bOutside)
                            {
                                horizontalAlign = Alignment.Far;
                                labelX += barSeries.m_labelStyle.m_iDistance;
                                if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                {
                                    labelX += (int)barSeries.m_labelStyle.m_border.m_fWidth;
                                }
                            }
                            else
                            {
                                horizontalAlign = Alignment.Near;
                                labelX -= barSeries.m_labelStyle.m_iDistance;
                                if (barSeries.m_labelStyle.m_border.m_style == BorderType.Outer)
                                {
                                    labelX -= (int)barSeries.m_labelStyle.m_border.m_fWidth;
                                }
                            }
                        }
                        // The user offset is applied last, after alignment, distance and border
                        // shifts.
                        labelX += barSeries.m_labelStyle.m_offset.m_iX;
                        labelY += barSeries.m_labelStyle.m_offset.m_iY;
                        RectangleF savedLabelClip = RectangleF.Empty;
                        // A segment-aligned label may lie outside the graph area. Its clip is
                        // saved and cleared, while every other label is clipped to the graph area.
                        if (segmentAligned)
                        {
                            savedLabelClip = m_rd.GetClipRect();
                            m_rd.SetClipRect(Rectangle.Empty);
                        }
                        else
                        {
                            m_rd.SetClipRect(graphArea);
                        }
                        List<BatchTextDrawItem> textItems = new List<BatchTextDrawItem>();
                        RectangleF textBounds = barSeries.m_aValues[valueIndex].A;
                        // textBounds is passed by reference, so the constructor may change it. The
                        // label rectangle below uses the resulting size.
                        BatchTextDrawItem batchTextDrawItem = new BatchTextDrawItem(barSeries, null, barSeries.m_aValues[valueIndex].Text, new PointFloat(labelX, labelY), font, barSeries.m_labelStyle.m_color, horizontalAlign, verticalAlign, barSeries.m_labelStyle.m_dAngle, ref textBounds);
                        // LQC gives the label's center point, measuring with BG. labelRect is
                        // built around that center at the size of textBounds.
                        PointFloat center = LQC(batchTextDrawItem, BG);
                        RectangleF labelRect = new RectangleF(center.X - textBounds.Width / 2f, center.Y - textBounds.Height / 2f, textBounds.Width, textBounds.Height);
                        // The label is kept if it overlaps the graph area horizontally and lies
                        // between 0 and at vertically. Otherwise nothing is drawn for it.
                        if (!(labelRect.Right < left || right < labelRect.Left || labelRect.Bottom < 0f || at < labelRect.Top))
                        {
                            // The item is re-anchored at the center of labelRect with centered
                            // alignment, so the position LQC found is used as is when the text is
                            // drawn.
                            batchTextDrawItem.m_pnLocation.X = labelRect.X + labelRect.Width / 2f;
                            batchTextDrawItem.m_pnLocation.Y = labelRect.Y + labelRect.Height / 2f;
                            batchTextDrawItem.m_enumHorizontalAlign = Alignment.Center;
                            batchTextDrawItem.m_enumVerticalAlign = Alignment.Center;
                            // A held-back label stores its series, rectangle, saved clip and
                            // segment flag for the final pass instead of drawing its background
                            // now.
                            if (deferred)
                            {
                                deferredSeries.Add(barSeries);
                                deferredLabelRects.Add(labelRect);
                                deferredClipRects.Add(savedLabelClip);
                                deferredRestoreClip.Add(segmentAligned);
                            }
                            else
                            {
                                if (barSeries.m_bLimitYToStackSegment)
                                {
                                    if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
                                    {
                                        RectangleF segmentClip = new RectangleF(graphArea.Left, segmentTop, graphArea.Width, segmentHeight);
                                        m_rd.SetClipRect(segmentClip);
                                    }
                                }
                                // FWC draws the label background and border in labelRect. The last
                                // argument is false because this path does not set up a label
                                // stencil.
                                FWC(labelRect, new PointFloat(0.5f, 0.5f), barSeries.m_labelStyle.m_fill, !barSeries.m_labelStyle.m_bOutside, m_viewXY.AU, barSeries.m_labelStyle.m_dAngle, barSeries.m_labelStyle.m_border.m_style, barSeries.m_labelStyle.m_border.m_fWidth, barSeries.m_labelStyle.m_border.m_color1, barSeries.m_labelStyle.m_border.m_color2, false);
                            }
                            // Shadow text items from HFD are placed ahead of the label text in the
                            // same batch.
                            if (barSeries.m_labelStyle.m_shadow != null)
                            {
                                textItems.AddRange(barSeries.m_labelStyle.m_shadow.HFD(batchTextDrawItem));
                            }
                            textItems.Add(batchTextDrawItem);
                            if (deferred)
                            {
                                deferredTextBatches.Add(textItems);
                            }
                            else
                            {
                                // Text clip: the axis band intersected with the graph area under
                                // segment limiting; an outside label without segment limiting has
                                // its clip lifted; otherwise the earlier clip stays.
                                if (barSeries.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
                                {
                                    RectangleF segmentClip = new RectangleF(graphArea.Left, segmentTop, graphArea.Width, segmentHeight);
                                    segmentClip.Intersect(graphArea);
                                    m_rd.SetClipRect(segmentClip);
                                }
                                else if (barSeries.m_labelStyle.m_bOutside)
                                {
                                    m_rd.SetClipRect(Rectangle.Empty);
                                }
                                m_rd.DrawRotatedStringBatch(textItems, false);
                            }
                        }
                        // A segment-aligned label gets back the clip that was saved before its
                        // clip was lifted.
                        if (segmentAligned)
                        {
                            m_rd.SetClipRect(savedLabelClip);
                        }
                    }
                    // Each series ends by restoring the clip that was in effect on entry to the
                    // method.
                    m_rd.SetClipRect(savedClip);
                }
                // Final pass for this axis: backgrounds and text of held-back labels, drawn after
                // every fill of the axis, in the order they were recorded.
                if (0 < deferredSeries.Count)
                {
                    int deferredCount = deferredSeries.Count;
                    for (int deferredIndex = 0; deferredIndex < deferredCount; deferredIndex++)
                    {
                        Arction.WinForms.Charting.SeriesXY.BarSeries series = deferredSeries[deferredIndex];
                        RectangleF labelRect = deferredLabelRects[deferredIndex];
                        List<BatchTextDrawItem> textItems = deferredTextBatches[deferredIndex];
                        bool restoreClip = deferredRestoreClip[deferredIndex];
                        RectangleF clipRect = deferredClipRects[deferredIndex];
                        object clipData = null;
                        bool hasClip = series.XJB != null;
                        if (hasClip)
                        {
                            // With stencil clipping on, the stencil is rebuilt from VL with the
                            // series' XUC area cleared. The XUC data is released before FWC, but
                            // FWC is still told the stencil is active.
                            clipData = XUC(series, minimum, maximum, segmentTop, segmentHeight);
                            m_rd.ClearStencil(AF, 0);
                            m_rd.DrawDataAsStencil(VL);
                            m_rd.ClearDataFromStencil(clipData);
                        }
                        // Under segment limiting with a Stacked or Segmented layout, the clip is
                        // the axis band. Otherwise it is the recorded clip, which stays
                        // Rectangle.Empty unless the label was segment-aligned.
                        if (series.m_bLimitYToStackSegment)
                        {
                            if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
                            {
                                RectangleF segmentClip = new RectangleF(graphArea.Left, segmentTop, graphArea.Width, segmentHeight);
                                m_rd.SetClipRect(segmentClip);
                            }
                            else
                            {
                                m_rd.SetClipRect(clipRect);
                            }
                        }
                        else
                        {
                            m_rd.SetClipRect(clipRect);
                        }
                        Arction.RenderingEngine.DrawData.Dispose(clipData);
                        FWC(labelRect, new PointFloat(0.5f, 0.5f), series.m_labelStyle.m_fill, !series.m_labelStyle.m_bOutside, m_viewXY.AU, series.m_labelStyle.m_dAngle, series.m_labelStyle.m_border.m_style, series.m_labelStyle.m_border.m_fWidth, series.m_labelStyle.m_border.m_color1, series.m_labelStyle.m_border.m_color2, hasClip);
                        // For the text, the band clip is narrowed to its intersection with the
                        // graph area.
                        if (series.m_bLimitYToStackSegment)
                        {
                            if (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)
                            {
                                RectangleF segmentClip = new RectangleF(graphArea.Left, segmentTop, graphArea.Width, segmentHeight);
                                segmentClip.Intersect(graphArea);
                                m_rd.SetClipRect(segmentClip);
                            }
                        }
                        m_rd.DrawRotatedStringBatch(textItems, false);
                        // Puts back the recorded clip for segment-aligned labels, then turns off
                        // the stencil if this label used it.
                        if (restoreClip)
                        {
                            m_rd.SetClipRect(clipRect);
                        }
                        if (hasClip)
                        {
                            m_rd.DisableStencil();
                        }
                    }
                }
            }
        }
    }
}
