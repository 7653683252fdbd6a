/*
 * Draws every visible bar series of the XY view that belongs to one X-axis, handling each Y-axis
 * of the view in turn. For each Y-axis it gathers the matching series, lets RQC, NQC and MQC lay
 * out the bar positions, and stores the first and last position on the axis. It then makes three
 * passes in a fixed order: shadows of all series, then each series' bars and labels, then the
 * labels held back under bar stacking. Those held-back labels are therefore issued after every bar
 * of that axis. Highlight colors and mirrored gradient directions are written into the per-bar
 * fills only for drawing, and are restored before the next series. RenderBars draws a list of
 * rectangles, each with the fill at the same index.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;

namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate
    {
        #region Bar series rendering

        /// <summary>
        ///     Render bar series assigned to given X-axis, for each Y-axis of the view.
        /// </summary>
        /// <param name="axisX">X-axis the bar series are assigned to.</param>
        /// <param name="clientRect">Plot area rectangle.</param>
        /// <param name="valueRange">Optional value range used instead of the axis range.</param>
        private void RenderBarSeries(AxisX axisX, Rectangle clientRect, global::A.FE valueRange = null)
        {
            // The segment top and height are overwritten for each Y-axis by
            // GetGraphSegmentTopAndHeight, and every Y-side pixel computation in that axis's
            // passes uses them.
            float segmentTop = 0f;
            float segmentHeight = 0f;
            // The X range defaults to the axis's own minimum and maximum. It is passed only to
            // RQC, while the clip data from MBD is always built from the axis range.
            double rangeMin = axisX.m_dMinimum;
            double rangeMax = axisX.m_dMaximum;
            // When FE.O(valueRange, null) holds, the range's A and C become the minimum and
            // maximum handed to RQC.
            if (global::A.FE.O(valueRange, null))
            {
                rangeMin = valueRange.A;
                rangeMax = valueRange.C;
            }

            // A null Y-axis list gives a count of zero, so nothing is drawn and no exception is
            // raised.
            int yAxisCount = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
            for (int yAxisIndex = 0; yAxisIndex < yAxisCount; yAxisIndex++)
            {
                AxisY axisY = m_viewXY.m_listYAxes[yAxisIndex];
                axisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                // seriesList keeps the order of m_listBarSeries, limited to the series that pass
                // every filter below.
                List<BarSeries> seriesList = new List<BarSeries>();
                // This is the longest value array among the kept series. For example, kept series
                // with 5 and 8 values give 8, which RQC receives.
                int maxValueCount = 0;
                // PJE maps the value 0 into this axis segment, and the result is passed to MQC.
                float zeroLevel = axisY.PJE(0d, segmentTop, segmentHeight);
                bool skipSeries = false;

                #region Collect series
                int barSeriesCount = m_viewXY.m_listBarSeries != null ? m_viewXY.m_listBarSeries.Count : 0;
                for (int seriesIndex = 0; seriesIndex < barSeriesCount; seriesIndex++)
                {
                    BarSeries series = m_viewXY.m_listBarSeries[seriesIndex];
                    if (!series.m_bVisible)
                        continue;

                    // YEC runs only when PAE returns false for this view, and it runs before the
                    // axis checks below.
                    if (!series.PAE(m_viewXY))
                        series.YEC(m_viewXY);

                    // The RND check runs for every visible series, even one on another X-axis, so
                    // one failing series throws and stops the whole call. The SND check further
                    // down runs only for series on this X-axis.
                    if (!m_viewXY.RND(series))
                        throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(27493), false);

                    // Series bound to a different X-axis are left for the call made with that
                    // axis.
                    if (series.DP != axisX)
                        continue;

                    if (!m_viewXY.SND(series))
                        throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(27610), false);

                    if (series.EP != axisY)
                        continue;

                    // TAE can set skipSeries through the reference. A skipped series is neither
                    // drawn nor counted toward maxValueCount.
                    series.TAE(ref skipSeries);
                    if (!skipSeries)
                    {
                        seriesList.Add(series);
                        int valueCount = series.m_aValues.Length;
                        if (valueCount > maxValueCount)
                            maxValueCount = valueCount;
                    }
                }
                #endregion

                // RQC fills barPositions and returns positionCount. The same list object is then
                // stored on the Y-axis and handed to NQC and MQC, so anything they change is also
                // seen through axisY.CAC.
                List<global::A.OD> barPositions = new List<global::A.OD>();
                int positionCount = RQC(seriesList, maxValueCount, ref barPositions, rangeMin, rangeMax);
                axisY.CAC = barPositions;
                int layoutSize = NQC(axisX, positionCount, barPositions, valueRange);
                MQC(axisX, segmentTop, segmentHeight, axisY, layoutSize, positionCount, zeroLevel, barPositions);
                // KYB and LYB are cleared first, so an axis with no positions ends with both null
                // instead of keeping values from an earlier render.
                axisY.KYB = null;
                axisY.LYB = null;
                if (positionCount > 0)
                {
                    // With positions present, KYB takes the first entry and LYB the last; for
                    // example, three positions give indexes 0 and 2.
                    axisY.KYB = barPositions[0];
                    axisY.LYB = barPositions[barPositions.Count - 1];
                }

                // The client rectangle edges serve as the culling bounds for shadows and labels
                // below.
                float left = clientRect.Left;
                float right = clientRect.Right;
                float top = clientRect.Top;
                float bottom = clientRect.Bottom;
                // clientClipData is used only in the shadow pass and is disposed right after it.
                global::A.CL clientClipData = GN.VB(clientRect, 0d, Color.White, Color.White, 0d);
                // Without an axis layout object, Layered is assumed, which turns off every
                // segment-limited clip branch below.
                YAxesLayout layout = YAxesLayout.Layered;
                if (m_viewXY.m_axisLayout != null)
                    layout = m_viewXY.m_axisLayout.m_YAxesLayout;

                int seriesCount = seriesList.Count;

                #region Shadows
                // Shadows of all series are issued before any bar, so every bar of this Y-axis is
                // drawn after all shadows.
                for (int seriesIndex = 0; seriesIndex < seriesCount; seriesIndex++)
                {
                    BarSeries series = seriesList[seriesIndex];
                    global::A.CL seriesClipData = null;
                    // A series with XJB set gets clip data from MBD for its axis range and
                    // segment. The GN.KB, JB, MB, LB and NB calls are made only in that case.
                    bool hasClip = series.XJB != null;
                    if (hasClip)
                    {
                        seriesClipData = MBD(series, axisX.m_dMinimum, axisX.m_dMaximum, segmentTop, segmentHeight);
                        GN.KB();
                        GN.JB(clientClipData);
                    }

                    if (series.m_shadow.m_bVisible)
                    {
                        RectangleF previousClip = GN.XB();
                        GN.YB(clientRect);
                        // There is one shadow rectangle per bar rectangle in IDB.C, so indexes
                        // stay matched to the bars even when some shadows are culled.
                        RectangleF[] shadowRects = new RectangleF[series.IDB.C.Count];
                        for (int barIndex = 0; barIndex < series.IDB.C.Count; barIndex++)
                        {
                            RectangleF bar = series.IDB.C[barIndex];
                            // The shadow span is the union of the bar and the bar moved by the
                            // shadow offset. For example, a bar Right of 50 with offset X 5
                            // reaches 55, and it is culled when left is 60.
                            bool outside =
                                Math.Max(bar.Right + series.m_shadow.m_offset.m_iX, bar.Right) < left ||
                                right < Math.Min(bar.Left, bar.Left + series.m_shadow.m_offset.m_iX) ||
                                Math.Max(bar.Bottom, bar.Bottom + series.m_shadow.m_offset.m_iY) < top ||
                                bottom < Math.Min(bar.Top, bar.Top + series.m_shadow.m_offset.m_iY);
                            if (!outside)
                            {
                                shadowRects[barIndex].X = bar.X + series.m_shadow.m_offset.m_iX;
                                shadowRects[barIndex].Y = bar.Y + series.m_shadow.m_offset.m_iY;
                                shadowRects[barIndex].Width = bar.Width;
                                shadowRects[barIndex].Height = bar.Height;
                            }
                            else
                            {
                                // Culled entries keep their place in the array and get zero width
                                // instead of being removed.
                                shadowRects[barIndex].Width = 0f;
                            }
                        }

                        global::A.CL shadowData = GN.DC(shadowRects, series.m_shadow.m_color, series.m_shadow.m_color, Direction.None, 0f, series.m_shadow.m_color);

                        // With m_bLimitYToStackSegment set and a Stacked or Segmented layout, the
                        // clip is this Y-axis's segment band intersected with the client
                        // rectangle. For example, client top 20 with height 400 and segment top 10
                        // with height 100 give a band from 20 to 110.
                        if (series.m_bLimitYToStackSegment && (layout == YAxesLayout.Stacked || layout == YAxesLayout.Segmented))
                        {
                            RectangleF segmentRect = new RectangleF(clientRect.Left, segmentTop, clientRect.Width, segmentHeight);
                            segmentRect.Intersect(clientRect);
                            GN.YB(segmentRect);
                            if (hasClip)
                            {
                                // The mask is the whole band rectangle drawn in white, paired with
                                // the series clip data through GN.MB.
                                global::A.CL maskData = GN.DC(new RectangleF[] { segmentRect }, Color.White, Color.White, Direction.None, 0f, Color.White);
                                GN.JB(maskData);
                                GN.MB(seriesClipData);
                                GN.LB();
                                Arction.RenderingEngine.DrawData.Dispose(maskData);
                            }
                        }
                        else
                        {
                            GN.YB(clientRect);
                            if (hasClip)
                            {
                                global::A.CL maskData = GN.DC(new RectangleF[] { clientRect }, Color.White, Color.White, Direction.None, 0f, Color.White);
                                GN.JB(maskData);
                                GN.MB(seriesClipData);
                                GN.LB();
                                Arction.RenderingEngine.DrawData.Dispose(maskData);
                            }
                        }

                        // The value GN.XB returned before the shadow is passed back to GN.YB
                        // afterwards, so the next series starts from that same value.
                        GN.HB(shadowData, true);
                        GN.YB(previousClip);
                    }
                    else
                    {
                        // When the shadow is not visible, GDB on the series is cleared instead.
                        series.GDB = null;
                    }

                    if (hasClip)
                        GN.NB();
                    // The clip data is disposed on each iteration, and the Dispose helper receives
                    // null when the series has no XJB.
                    Arction.RenderingEngine.DrawData.Dispose(seriesClipData);
                }
                #endregion

                Arction.RenderingEngine.DrawData.Dispose(clientClipData);

                // Five parallel lists describe the held-back labels. Each list is appended exactly
                // once per deferred label, so one index addresses the same label in all five.
                List<List<BatchTextDrawItem>> deferredTexts = new List<List<BatchTextDrawItem>>();
                List<BarSeries> deferredSeries = new List<BarSeries>();
                List<RectangleF> deferredLabelRects = new List<RectangleF>();
                List<RectangleF> deferredSavedClips = new List<RectangleF>();
                List<bool> deferredSegmentAligned = new List<bool>();

                #region Bars and labels
                for (int seriesIndex = 0; seriesIndex < seriesCount; seriesIndex++)
                {
                    BarSeries series = seriesList[seriesIndex];
                    global::A.CL seriesClipData = null;
                    bool hasClip = series.XJB != null;
                    if (hasClip)
                        seriesClipData = MBD(series, axisX.m_dMinimum, axisX.m_dMaximum, segmentTop, segmentHeight);

                    // The bar rectangles are in IDB.C. Their fills are in IDB.H and their values
                    // in IDB.F, both read at the same index as the rectangle.
                    int barCount = series.IDB.C.Count;
                    RectangleF previousClip = GN.XB();
                    if (0 < barCount)
                    {
                        bool highlighted = series.IsHighlighted();
                        // A highlighted series gets a border color blended 50% toward black.
                        Color borderColor = series.m_colorBorder;
                        if (highlighted)
                            borderColor = ExtensionsClass.CalculateGradient(series.m_colorBorder, Color.Black, 50d);

                        // AB records the highlight state before any drawing.
                        series.AB = highlighted;
                        // The fill list is grown with Fill.FJC(series.m_fill, true) until it has
                        // one fill per bar rectangle, so RenderBars can index both lists together.
                        while (series.IDB.H.Count < barCount)
                            series.IDB.H.Add(Fill.FJC(series.m_fill, true));

                        // When there are more fills than rectangles, KXD receives the first
                        // surplus index and the surplus count.
                        if (series.IDB.H.Count > series.IDB.C.Count)
                        {
                            for (int fillIndex = series.IDB.C.Count; fillIndex < series.IDB.H.Count; fillIndex++)
                                series.KXD(series.IDB.C.Count, series.IDB.H.Count - series.IDB.C.Count);
                        }

                        // The series fill's colors, tint, direction and gradient type are captured
                        // before highlighting, so the per-bar fills can be reset to them
                        // afterwards.
                        int fillCount = series.IDB.H.Count;
                        Color fillColor = series.m_fill.m_color;
                        Color fillGradientColor = series.m_fill.m_colorGradient;
                        Color imageTintColor = series.m_fill.m_bitmapFill.m_imageTintColor;
                        double gradientDirection = series.m_fill.m_dGradientDirection;
                        GradientFill gradientFillType = series.m_fill.m_enumGradientFillType;

                        if (highlighted)
                        {
                            // Blink mode also advances ar, and it blends each per-bar fill color,
                            // gradient color and image tint 50% toward ad.
                            if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                ar++;
                                for (int fillIndex = 0; fillIndex < fillCount; fillIndex++)
                                {
                                    series.IDB.H[fillIndex].m_color = ExtensionsClass.CalculateGradient(fillColor, ad, 50d);
                                    series.IDB.H[fillIndex].m_colorGradient = ExtensionsClass.CalculateGradient(fillGradientColor, ad, 50d);
                                    series.IDB.H[fillIndex].m_bitmapFill.m_imageTintColor = ExtensionsClass.CalculateGradient(imageTintColor, ad, 50d);
                                    series.IDB.H[fillIndex].m_enumGradientFillType = gradientFillType;
                                }
                            }
                            else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                // Simple mode blends the same three colors 50% toward
                                // DefaultColors.SimpleHighlightGradient.
                                for (int fillIndex = 0; fillIndex < fillCount; fillIndex++)
                                {
                                    series.IDB.H[fillIndex].m_color = ExtensionsClass.CalculateGradient(fillColor, DefaultColors.SimpleHighlightGradient, 50d);
                                    series.IDB.H[fillIndex].m_colorGradient = ExtensionsClass.CalculateGradient(fillGradientColor, DefaultColors.SimpleHighlightGradient, 50d);
                                    series.IDB.H[fillIndex].m_bitmapFill.m_imageTintColor = ExtensionsClass.CalculateGradient(imageTintColor, DefaultColors.SimpleHighlightGradient, 50d);
                                    series.IDB.H[fillIndex].m_enumGradientFillType = gradientFillType;
                                }
                            }
                        }

                        //Negative bars get mirrored gradient direction
                        int directionCount = series.IDB.H.Count;
                        // Each fill's own direction is saved first, because the mirroring below
                        // overwrites it and it must be restored once the bars are drawn.
                        List<double> savedDirections = null;
                        if (0 < directionCount)
                        {
                            savedDirections = new List<double>(directionCount);
                            for (int fillIndex = 0; fillIndex < directionCount; fillIndex++)
                                savedDirections.Add(series.IDB.H[fillIndex].m_dGradientDirection);

                            for (int fillIndex = 0; fillIndex < directionCount; fillIndex++)
                            {
                                // A bar whose value in IDB.F is negative gets the series direction
                                // mirrored; for example, 90 and 450 both become 270. A value of
                                // exactly 0 keeps the fill's own direction.
                                if (series.IDB.F[fillIndex] < 0d)
                                    series.IDB.H[fillIndex].m_dGradientDirection = 360d - gradientDirection % 360d;
                            }
                        }

                        // This is the same clip choice as in the shadow pass, but the mask is
                        // built from the bar rectangles themselves, using the series border width.
                        if (series.m_bLimitYToStackSegment && (layout == YAxesLayout.Stacked || layout == YAxesLayout.Segmented))
                        {
                            RectangleF segmentRect = new RectangleF(clientRect.Left, segmentTop, clientRect.Width, segmentHeight);
                            segmentRect.Intersect(clientRect);
                            GN.YB(segmentRect);
                            if (hasClip)
                            {
                                GN.KB();
                                global::A.CL maskData = GN.DC(series.IDB.C.ToArray(), Color.White, Color.White, Direction.None, series.m_fBorderWidth, Color.White);
                                GN.JB(maskData);
                                GN.MB(seriesClipData);
                                GN.LB();
                                Arction.RenderingEngine.DrawData.Dispose(maskData);
                            }
                        }
                        else
                        {
                            GN.YB(clientRect);
                            if (hasClip)
                            {
                                GN.KB();
                                global::A.CL maskData = GN.DC(series.IDB.C.ToArray(), Color.White, Color.White, Direction.None, series.m_fBorderWidth, Color.White);
                                GN.JB(maskData);
                                GN.MB(seriesClipData);
                                GN.LB();
                                Arction.RenderingEngine.DrawData.Dispose(maskData);
                            }
                        }

                        // Bars are drawn with zero rotation and the series border color. The flag
                        // tells RenderBars whether the series has XJB.
                        RenderBars(series.IDB.C, series.IDB.H, 0, series.m_fBorderWidth, series.m_colorBorder, hasClip);
                        if (hasClip)
                            GN.NB();

                        // Each fill's own saved direction is restored, whether or not any bar was
                        // negative.
                        if (savedDirections != null)
                        {
                            for (int fillIndex = 0; fillIndex < directionCount; fillIndex++)
                                series.IDB.H[fillIndex].m_dGradientDirection = savedDirections[fillIndex];
                        }

                        // The series fill colors and the per-bar colors and tints captured before
                        // highlighting are restored. The gradient type is left as written, which
                        // was already the series value.
                        if (highlighted)
                        {
                            series.m_fill.m_color = fillColor;
                            series.m_fill.m_colorGradient = fillGradientColor;
                            for (int fillIndex = 0; fillIndex < fillCount; fillIndex++)
                            {
                                series.IDB.H[fillIndex].m_color = fillColor;
                                series.IDB.H[fillIndex].m_colorGradient = fillGradientColor;
                                series.IDB.H[fillIndex].m_bitmapFill.m_imageTintColor = imageTintColor;
                            }
                        }
                    }

                    // The series clip data is disposed before the label loop, because the labels
                    // of this series do not use it.
                    if (seriesClipData != null)
                        seriesClipData.Dispose();

                    // Labels are placed per bar rectangle, so a series with no bars draws no
                    // labels even if it has values.
                    for (int barIndex = 0; barIndex < barCount; barIndex++)
                    {
                        RectangleF barRect = series.IDB.C[barIndex];
                        // IDB.I maps a bar to its entry in m_aValues; a negative entry falls back
                        // to the bar index itself.
                        int valueIndex = series.IDB.I[barIndex];
                        if (valueIndex < 0)
                            valueIndex = barIndex;

                        // No label is drawn for a bar when labels are hidden or when its text is
                        // null or empty.
                        if (!series.m_labelStyle.m_bVisible || series.m_aValues[valueIndex].Text == null || series.m_aValues[valueIndex].Text.Length <= 0)
                            continue;

                        Font font = series.m_labelStyle.m_font;
                        // The text rectangle is cached on the value together with the font size it
                        // was measured at. It is measured again through BG only when it is empty
                        // or the label font size has changed.
                        if (series.m_aValues[valueIndex].A == RectangleF.Empty || series.m_aValues[valueIndex].C != font.Size)
                        {
                            series.m_aValues[valueIndex].A = (RectangleF)BG.Invoke(series.m_aValues[valueIndex].Text, font);
                            series.m_aValues[valueIndex].C = font.Size;
                        }

                        RectangleF labelSize = series.m_aValues[valueIndex].A;
                        // A non-zero angle replaces the size with the bounding box of the rotated
                        // rectangle. Angles of 360 or 720 leave a remainder of 0, so they count as
                        // no rotation.
                        if (series.m_labelStyle.m_dAngle % 360d != 0d)
                        {
                            float maxX, minX, maxY, minY;
                            float angleRad = SharpDX.MathUtil.DegreesToRadians((float)series.m_labelStyle.m_dAngle);
                            Arction.RenderingEngine.RenderingEngineBase.RotateRect(labelSize.Width, labelSize.Height, angleRad, out maxX, out minX, out maxY, out minY);
                            labelSize.Width = maxX - minX;
                            labelSize.Height = maxY - minY;
                        }

                        double value = series.m_aValues[valueIndex].Value;
                        Alignment horizontalAlignment = Alignment.Center;
                        Alignment verticalAlignment = Alignment.Center;
                        int x = 0;
                        float y = 0f;
                        bool segmentAligned = false;
                        bool deferDrawing = false;

                        #region Vertical position
                        // BarCenter anchors the label at the rounded vertical middle of the bar.
                        if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarCenter)
                        {
                            y = MathRoutines.RoundToInt(barRect.Y + barRect.Height / 2f);
                            verticalAlignment = Alignment.Center;
                        }
                        else if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop || series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom)
                        {
                            bool atBarTop = false;
                            int distance = series.m_labelStyle.m_iDistance;
                            float borderWidth = series.m_labelStyle.m_border.m_fWidth;
                            bool reversed = series.EP.m_bReversed;
                            BarsTitleVerticalAlign vertAlign = series.m_labelStyle.m_enumVertAlign;

                            if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.None || m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Stack)
                            {
                                // With no stacking or plain Stack, the value's sign picks the
                                // edge. On a normal axis with BarTop, a positive bar uses the top
                                // edge and a negative one the bottom edge, and reversing the axis
                                // swaps both.
                                atBarTop =
                                    (vertAlign == BarsTitleVerticalAlign.BarTop && !reversed && value >= 0d) ||
                                    (vertAlign == BarsTitleVerticalAlign.BarTop && reversed && value < 0d) ||
                                    (vertAlign == BarsTitleVerticalAlign.BarBottom && reversed && value >= 0d) ||
                                    (vertAlign == BarsTitleVerticalAlign.BarBottom && !reversed && value < 0d);
                            }
                            else
                            {
                                // Other stacking modes ignore the sign and pick the edge only from
                                // the alignment and axis reversal.
                                atBarTop =
                                    (vertAlign == BarsTitleVerticalAlign.BarTop && !reversed) ||
                                    (vertAlign == BarsTitleVerticalAlign.BarBottom && reversed);
                            }

                            // Any stacking mode other than None holds these labels back until all
                            // series of this Y-axis have drawn their bars.
                            deferDrawing = m_viewXY.m_barViewOptions.m_enumStacking != BarsStacking.None;

                            if (atBarTop)
                            {
                                y = MathRoutines.RoundToInt(barRect.Y);
                            }
                            else
                            {
                                // At the bottom edge, the anchor is moved by the label height, and
                                // distance and border width are negated so the shared steps below
                                // push the other way. For example, with edge 200, height 14,
                                // distance 4 and outside, y becomes 214 and then 218.
                                y = MathRoutines.RoundToInt(barRect.Y + barRect.Height);
                                if (!series.m_labelStyle.m_bOutside)
                                    y -= labelSize.Height;
                                else
                                    y += labelSize.Height;
                                distance = -distance;
                                borderWidth = -borderWidth;
                            }

                            // Outside labels step away from the anchor by the distance, plus the
                            // border width for an Outer border. Inside labels step the opposite
                            // way.
                            if (series.m_labelStyle.m_bOutside)
                            {
                                verticalAlignment = Alignment.Near;
                                y -= distance;
                                if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    y -= borderWidth;
                            }
                            else
                            {
                                verticalAlignment = Alignment.Far;
                                y += distance;
                                if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    y += borderWidth;
                            }
                        }
                        else if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentTop)
                        {
                            // Segment-aligned labels anchor to the edges of this Y-axis segment
                            // instead of the bar, and get their own clip handling below.
                            segmentAligned = true;
                            y = segmentTop;
                            if (series.m_labelStyle.m_bOutside)
                            {
                                verticalAlignment = Alignment.Near;
                                y -= series.m_labelStyle.m_iDistance;
                                if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    y -= series.m_labelStyle.m_border.m_fWidth;
                            }
                            else
                            {
                                verticalAlignment = Alignment.Far;
                                y += series.m_labelStyle.m_iDistance;
                                if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    y += series.m_labelStyle.m_border.m_fWidth;
                            }
                        }
                        else if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentBottom)
                        {
                            segmentAligned = true;
                            y = segmentTop + segmentHeight;
                            if (series.m_labelStyle.m_bOutside)
                            {
                                verticalAlignment = Alignment.Far;
                                y += series.m_labelStyle.m_iDistance;
                                if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    y += series.m_labelStyle.m_border.m_fWidth;
                            }
                            else
                            {
                                verticalAlignment = Alignment.Near;
                                y -= series.m_labelStyle.m_iDistance;
                                if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    y -= series.m_labelStyle.m_border.m_fWidth;
                            }
                        }
                        #endregion

                        #region Horizontal position
                        // The horizontal anchor is the bar's left edge, center or right edge. The
                        // border width is truncated to an integer here, so a width of 1.5 moves
                        // the label by 1.
                        if (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft)
                        {
                            x = MathRoutines.RoundToInt(barRect.X);
                            if (series.m_labelStyle.m_bOutside)
                            {
                                horizontalAlignment = Alignment.Near;
                                x -= series.m_labelStyle.m_iDistance;
                                if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    x -= (int)series.m_labelStyle.m_border.m_fWidth;
                            }
                            else
                            {
                                horizontalAlignment = Alignment.Far;
                                x += series.m_labelStyle.m_iDistance;
                                if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    x += (int)series.m_labelStyle.m_border.m_fWidth;
                            }
                        }
                        else if (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarCenter)
                        {
                            x = MathRoutines.RoundToInt(barRect.X + barRect.Width / 2f);
                            horizontalAlignment = Alignment.Center;
                        }
                        else if (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight)
                        {
                            x = MathRoutines.RoundToInt(barRect.X + barRect.Width);
                            if (series.m_labelStyle.m_bOutside)
                            {
                                horizontalAlignment = Alignment.Far;
                                x += series.m_labelStyle.m_iDistance;
                                if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    x += (int)series.m_labelStyle.m_border.m_fWidth;
                            }
                            else
                            {
                                horizontalAlignment = Alignment.Near;
                                x -= series.m_labelStyle.m_iDistance;
                                if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    x -= (int)series.m_labelStyle.m_border.m_fWidth;
                            }
                        }
                        #endregion

                        // The label style's offset is added last, after alignment, distance and
                        // border.
                        x += series.m_labelStyle.m_offset.m_iX;
                        y += series.m_labelStyle.m_offset.m_iY;

                        // For segment-aligned labels, the value GN.XB returns is kept and given
                        // back to GN.YB after this label, with GDIRectFEmpty passed in between.
                        RectangleF savedClip = GDIRectFEmpty;
                        if (segmentAligned)
                        {
                            savedClip = GN.XB();
                            GN.YB(GDIRectFEmpty);
                        }
                        else
                        {
                            GN.YB(clientRect);
                        }

                        List<BatchTextDrawItem> textItems = new List<BatchTextDrawItem>();
                        RectangleF measuredRect = series.m_aValues[valueIndex].A;
                        // ICB is replaced by a fresh measurement while the text item is built by
                        // reference from it. It is set back to its earlier value once the label is
                        // handled.
                        RectangleF previousLabelRect = series.m_labelStyle.ICB;
                        series.m_labelStyle.ICB = (RectangleF)BG.Invoke(series.m_aValues[valueIndex].Text, font);
                        BatchTextDrawItem textItem = new BatchTextDrawItem(series, null, series.m_aValues[valueIndex].Text, new Arction.RenderingDefinitions.PointFloat(x, y), font, series.m_labelStyle.m_color, horizontalAlignment, verticalAlignment, series.m_labelStyle.m_dAngle, ref series.m_labelStyle.ICB);
                        textItem.m_rectFTextMeasured = (RectangleF)BG.Invoke(series.m_aValues[valueIndex].Text, font);
                        // labelRect has the unrotated measured size, centred on the point LQC
                        // returns for the text item.
                        PointFloat labelCenter = LQC(textItem, BG);
                        RectangleF labelRect = new RectangleF(labelCenter.X - measuredRect.Width / 2f, labelCenter.Y - measuredRect.Height / 2f, measuredRect.Width, measuredRect.Height);

                        // Labels entirely left of left, right of right, above 0 or below at are
                        // skipped, and nothing is recorded for them.
                        bool labelOutside = labelRect.Right < left || right < labelRect.Left || labelRect.Bottom < 0f || at < labelRect.Top;
                        if (!labelOutside)
                        {
                            // A deferred label records its series, rectangle, saved clip value and
                            // segment flag here, and its text items further down, which keeps the
                            // five lists aligned.
                            if (deferDrawing)
                            {
                                deferredSeries.Add(series);
                                deferredLabelRects.Add(labelRect);
                                deferredSavedClips.Add(savedClip);
                                deferredSegmentAligned.Add(segmentAligned);
                            }
                            else
                            {
                                // The background clip is the segment band intersected with the
                                // label rectangle, or just the label rectangle. WBD then draws the
                                // label background and border with the label fill.
                                if (series.m_bLimitYToStackSegment && (layout == YAxesLayout.Stacked || layout == YAxesLayout.Segmented))
                                {
                                    RectangleF segmentRect = new RectangleF(clientRect.Left, segmentTop, clientRect.Width, segmentHeight);
                                    segmentRect.Intersect(labelRect);
                                    GN.YB(segmentRect);
                                }
                                else
                                {
                                    GN.YB(labelRect);
                                }

                                WBD(labelRect, new PointFloat(0.5f, 0.5f), series.m_labelStyle.m_fill, !series.m_labelStyle.m_bOutside, (RectangleF)m_viewXY.AU, series.m_labelStyle.m_dAngle, series.m_labelStyle.m_border.m_style, series.m_labelStyle.m_border.m_fWidth, series.m_labelStyle.m_border.m_color1, series.m_labelStyle.m_border.m_color2);
                            }

                            // Shadow text items from the label shadow's HFD go into the list
                            // before the text item itself.
                            if (series.m_labelStyle.m_shadow != null)
                                textItems.AddRange(series.m_labelStyle.m_shadow.HFD(textItem));

                            textItems.Add(textItem);

                            if (deferDrawing)
                            {
                                deferredTexts.Add(textItems);
                            }
                            else
                            {
                                // The text clip differs from the background clip. It is the
                                // segment band within the client area, or GDIRectFEmpty for
                                // outside labels, or otherwise the client rectangle.
                                if (series.m_bLimitYToStackSegment && (layout == YAxesLayout.Stacked || layout == YAxesLayout.Segmented))
                                {
                                    RectangleF segmentRect = new RectangleF(clientRect.Left, segmentTop, clientRect.Width, segmentHeight);
                                    segmentRect.Intersect(clientRect);
                                    GN.YB(segmentRect);
                                }
                                else if (series.m_labelStyle.m_bOutside)
                                {
                                    GN.YB(GDIRectFEmpty);
                                }
                                else
                                {
                                    GN.YB(clientRect);
                                }

                                GN.WB(textItems);
                            }
                        }

                        series.m_labelStyle.ICB = previousLabelRect;
                        if (segmentAligned)
                            GN.YB(savedClip);
                    }

                    // The value GN.XB returned before this series' bars is given back, and then
                    // QEC(false) is called on the series.
                    GN.YB(previousClip);
                    series.QEC(false);
                }
                #endregion

                #region Deferred labels of stacked bars
                // Held-back labels of every series on this Y-axis are drawn after all bars of that
                // axis, in the order they were recorded.
                if (0 < deferredSeries.Count)
                {
                    int deferredCount = deferredSeries.Count;
                    for (int labelIndex = 0; labelIndex < deferredCount; labelIndex++)
                    {
                        BarSeries series = deferredSeries[labelIndex];
                        RectangleF labelRect = deferredLabelRects[labelIndex];
                        List<BatchTextDrawItem> textItems = deferredTexts[labelIndex];
                        bool segmentAligned = deferredSegmentAligned[labelIndex];
                        RectangleF savedClip = deferredSavedClips[labelIndex];
                        global::A.CL seriesClipData = null;
                        bool hasClip = series.XJB != null;
                        if (hasClip)
                        {
                            // Here the clip sequence pairs IN with the series clip data, instead
                            // of a mask built per label.
                            seriesClipData = MBD(series, axisX.m_dMinimum, axisX.m_dMaximum, segmentTop, segmentHeight);
                            GN.KB();
                            GN.JB(IN);
                            GN.MB(seriesClipData);
                            GN.LB();
                        }

                        // The same background clip choice as for labels drawn immediately: the
                        // segment band limited to the label rectangle, or the label rectangle
                        // alone.
                        if (series.m_bLimitYToStackSegment && (layout == YAxesLayout.Stacked || layout == YAxesLayout.Segmented))
                        {
                            RectangleF segmentRect = new RectangleF(clientRect.Left, segmentTop, clientRect.Width, segmentHeight);
                            segmentRect.Intersect(labelRect);
                            GN.YB(segmentRect);
                        }
                        else
                        {
                            GN.YB(labelRect);
                        }

                        // The series clip data is disposed before the background and text are
                        // drawn. GN.NB is still called at the end when XJB is set.
                        Arction.RenderingEngine.DrawData.Dispose(seriesClipData);
                        WBD(labelRect, new PointFloat(0.5f, 0.5f), series.m_labelStyle.m_fill, !series.m_labelStyle.m_bOutside, (RectangleF)m_viewXY.AU, series.m_labelStyle.m_dAngle, series.m_labelStyle.m_border.m_style, series.m_labelStyle.m_border.m_fWidth, series.m_labelStyle.m_border.m_color1, series.m_labelStyle.m_border.m_color2);

                        // The text clip is the segment band within the client area, or the client
                        // rectangle. The GDIRectFEmpty case for outside labels drawn immediately
                        // does not apply here.
                        if (series.m_bLimitYToStackSegment && (layout == YAxesLayout.Stacked || layout == YAxesLayout.Segmented))
                        {
                            RectangleF segmentRect = new RectangleF(clientRect.Left, segmentTop, clientRect.Width, segmentHeight);
                            segmentRect.Intersect(clientRect);
                            GN.YB(segmentRect);
                        }
                        else
                        {
                            GN.YB(clientRect);
                        }

                        GN.WB(textItems);
                        if (segmentAligned)
                            GN.YB(savedClip);

                        if (hasClip)
                            GN.NB();
                    }
                }
                #endregion
            }
        }

        /// <summary>
        ///     Render bar rectangles with their fills and borders.
        /// </summary>
        private void RenderBars(List<RectangleF> rects, List<Fill> fills, int angle, float borderWidth, Color borderColor, bool clipped)
        {
            // Each rectangle is drawn with the fill at the same index, so fills must have at least
            // as many entries as rects. The value GN.XB returns once before the loop is passed to
            // WBD for every bar, together with the clipped flag, a 0.5/0.5 center, an Inner border
            // and borderColor as both border colors.
            int count = rects.Count;
            RectangleF clipRect = GN.XB();
            for (int i = 0; i < count; i++)
            {
                RectangleF rect = rects[i];
                Fill fill = fills[i];
                PointFloat center = new PointFloat(0.5f, 0.5f);
                WBD(rect, center, fill, clipped, clipRect, angle, BorderType.Inner, borderWidth, borderColor, borderColor);
            }
        }

        #endregion
    }
}
