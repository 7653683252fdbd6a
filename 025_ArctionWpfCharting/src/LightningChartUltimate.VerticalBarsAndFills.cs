/*
 * Draws vertical bar series for one X axis. For each Y axis it collects the visible, non-excluded
 * bar series whose MB is that X axis and whose NB is that Y axis. PZC, LZC and KZC build and place
 * the bar groups, and the first and last group are stored on the Y axis. Drawing then runs in
 * three passes per Y axis: all shadows, then each series' bars and labels, then labels held back
 * because bars are stacked. Around each piece of work the rectangle read from QAB.XB is handed
 * back to QAB.YB, and highlight colors and gradient directions changed for drawing are put back
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, A.A, IDisposable
    {
        /// <summary>
        /// Renders every bar series tied to axisX, one Y axis at a time. graphRect gives the pixel
        /// bounds used for culling and clipping. xRange, when given, supplies the X limits passed
        /// to PZC; IKD is always given the axis minimum and maximum, whatever xRange holds.
        /// </summary>
        void WJD(AxisX axisX, Rectangle graphRect, A.VH xRange = null)
        {
            float segmentTop = 0f;
            float segmentHeight = 0f;
            // The X limits default to the axis range and are replaced by xRange.A and xRange.C
            // only when the VH.O check on xRange and null passes, so calling without xRange keeps
            // the axis limits.
            double xMin = axisX.m_dMinimum;
            double xMax = axisX.m_dMaximum;
            if (global::A.VH.O(xRange, null))
            {
                xMin = xRange.A;
                xMax = xRange.C;
            }
            // A null Y axis list counts as zero axes, so nothing is drawn and no groups are stored
            // on any axis.
            int yAxisCount = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.Count : 0;
            for (int i = 0; i < yAxisCount; i++)
            {
                AxisY axisY = m_viewXY.m_listYAxes[i];
                // segmentTop and segmentHeight are reused by every later step for this axis: zero
                // level, clip shapes, stack-segment clipping and the
                // StackSegmentTop/StackSegmentBottom label positions.
                axisY.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                List<BarSeries> seriesList = new List<BarSeries>();
                int maxValueCount = 0;
                // The Y axis is converted at value 0.0 within this segment, and the result is
                // handed unchanged to KZC below.
                float zeroLevelCoord = axisY.MNC(0.0, segmentTop, segmentHeight);
                // excluded is declared once per Y axis and passed by ref to ITD for every matching
                // series, so its value after ITD decides whether that series is kept.
                bool excluded = false;
                int barSeriesCount = (m_viewXY.m_listBarSeries != null) ? m_viewXY.m_listBarSeries.Count : 0;
                // The full bar series list is scanned again for each Y axis. A series lands in at
                // most one Y axis's seriesList, because its NB must equal that axis.
                for (int j = 0; j < barSeriesCount; j++)
                {
                    BarSeries barSeries = m_viewXY.m_listBarSeries[j];
                    if (barSeries.m_bVisible)
                    {
                        // When GTD reports false for this view, TDC is run first, so the axis
                        // checks and the later reads of IOB see its result.
                        if (!barSeries.GTD(m_viewXY))
                        {
                            barSeries.TDC(m_viewXY);
                        }
                        // The DNE check runs for every visible series, even one bound to another X
                        // axis, and a failure aborts the whole draw with an
                        // InvalidAxisIndexForSeries ChartException.
                        if (!m_viewXY.DNE(barSeries))
                        {
                            throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.DM.C(31708), false);
                        }
                        if (barSeries.MB == axisX)
                        {
                            // The ENE check only applies to series on this X axis; it throws the
                            // same exception type with a different message.
                            if (!m_viewXY.ENE(barSeries))
                            {
                                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.DM.C(31825), false);
                            }
                            if (barSeries.NB == axisY)
                            {
                                barSeries.ITD(ref excluded);
                                if (!excluded)
                                {
                                    seriesList.Add(barSeries);
                                    // maxValueCount ends as the longest m_aValues among kept
                                    // series; for lengths 3, 7 and 5 it is 7. Excluded series do
                                    // not count.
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
                List<A.EH> barGroups = new List<A.EH>();
                // PZC fills barGroups through ref and returns the group count. The groups are then
                // stored on the axis as NL, counted by LZC against the visible X range, and placed
                // by KZC using the segment and zero level.
                int groupCount = PZC(seriesList, maxValueCount, ref barGroups, xMin, xMax);
                axisY.NL = barGroups;
                int visibleGroupCount = LZC(axisX, groupCount, barGroups, xRange);
                KZC(axisX, segmentTop, segmentHeight, axisY, visibleGroupCount, groupCount, zeroLevelCoord, barGroups);
                // PK and QK are cleared first so an axis that has no groups this time does not
                // keep groups from an earlier draw; otherwise they take the first and last entries
                // of barGroups.
                axisY.PK = null;
                axisY.QK = null;
                if (groupCount > 0)
                {
                    axisY.PK = barGroups[0];
                    axisY.QK = barGroups[barGroups.Count - 1];
                }
                float left = graphRect.Left;
                float right = graphRect.Right;
                float top = graphRect.Top;
                float bottom = graphRect.Bottom;
                // graphMask covers graphRect and serves as the mask for clip-shape sections in the
                // shadow pass; it is disposed once that pass ends.
                A.QC graphMask = QAB.VB(graphRect, 0.0, Color.White, Color.White, 0.0);
                // With no axis layout object, the Layered layout is assumed, so the stack-segment
                // limits below never apply.
                YAxesLayout yaxesLayout = YAxesLayout.Layered;
                if (m_viewXY.m_axisLayout != null)
                {
                    yaxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
                }
                int seriesCount = seriesList.Count;
                // First pass: shadows of every series are drawn before any bar of this Y axis, so
                // no shadow is painted over a bar drawn in the second pass.
                for (int k = 0; k < seriesCount; k++)
                {
                    BarSeries shadowSeries = seriesList[k];
                    A.QC clipShape = null;
                    // A series counts as clipped when ZKB is set; IKD builds its clip shape from
                    // the axis minimum and maximum and the current segment.
                    bool hasClipping = shadowSeries.ZKB != null;
                    if (hasClipping)
                    {
                        clipShape = IKD(shadowSeries, axisX.m_dMinimum, axisX.m_dMaximum, segmentTop, segmentHeight);
                        QAB.KB();
                        QAB.JB(graphMask);
                    }
                    if (shadowSeries.m_shadow.m_bVisible)
                    {
                        RectangleF savedClip = QAB.XB();
                        QAB.YB(graphRect);
                        int barCount = shadowSeries.IOB.C.Count;
                        RectangleF[] shadowRects = new RectangleF[barCount];
                        // Each bar rectangle from IOB.C yields one shadow rectangle in a parallel
                        // array, so indices match bar order.
                        for (int l = 0; l < barCount; l++)
                        {
                            RectangleF barRect = shadowSeries.IOB.C[l];
                            // The test spans the bar and its offset copy on each side. Example:
                            // bar Right 10, offset X 5, left edge 12 gives max(15, 10) = 15, which
                            // is not less than 12, so that side does not cull it.
                            bool outOfView = Math.Max(barRect.Right + shadowSeries.m_shadow.m_offset.m_iX, barRect.Right) < left || right < Math.Min(barRect.Left, barRect.Left + shadowSeries.m_shadow.m_offset.m_iX) || Math.Max(barRect.Bottom, barRect.Bottom + shadowSeries.m_shadow.m_offset.m_iY) < top || bottom < Math.Min(barRect.Top, barRect.Top + shadowSeries.m_shadow.m_offset.m_iY);
                            if (!outOfView)
                            {
                                shadowRects[l].X = barRect.X + shadowSeries.m_shadow.m_offset.m_iX;
                                shadowRects[l].Y = barRect.Y + shadowSeries.m_shadow.m_offset.m_iY;
                                shadowRects[l].Width = barRect.Width;
                                shadowRects[l].Height = barRect.Height;
                            }
                            else
                            {
                                // A culled entry keeps width 0 and the zeroed X, Y and height of
                                // the new array, so the array length still equals barCount.
                                shadowRects[l].Width = 0f;
                            }
                        }
                        // All shadow rectangles go into one data object, using the shadow color
                        // for every color argument and no gradient direction.
                        A.QC shadowData = QAB.DC(shadowRects, shadowSeries.m_shadow.m_color, shadowSeries.m_shadow.m_color, Direction.None, 0f, shadowSeries.m_shadow.m_color);
                        // With m_bLimitYToStackSegment set and a Stacked or Segmented layout, the
                        // rectangle passed to YB is this Y axis's segment cut to graphRect.
                        // Example: graphRect from 0 to 400 and segment top 200 with height 250
                        // give 200 to 400.
                        if (shadowSeries.m_bLimitYToStackSegment && (yaxesLayout == YAxesLayout.Stacked || yaxesLayout == YAxesLayout.Segmented))
                        {
                            RectangleF segmentRect = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
                            segmentRect.Intersect(graphRect);
                            QAB.YB(segmentRect);
                            if (hasClipping)
                            {
                                // The white mask rectangle matches the rectangle just passed to YB
                                // and is combined with the series clip shape inside the KB/NB
                                // section opened above. It is disposed right after LB.
                                A.QC maskData = QAB.DC(new RectangleF[]
                                {
                                    segmentRect
                                }, Color.White, Color.White, Direction.None, 0f, Color.White);
                                QAB.JB(maskData);
                                QAB.MB(clipShape);
                                QAB.LB();
                                Arction.RenderingEngine.DrawData.Dispose(maskData);
                            }
                        }
                        else
                        {
                            QAB.YB(graphRect);
                            if (hasClipping)
                            {
                                A.QC maskData = QAB.DC(new RectangleF[]
                                {
                                    graphRect
                                }, Color.White, Color.White, Direction.None, 0f, Color.White);
                                QAB.JB(maskData);
                                QAB.MB(clipShape);
                                QAB.LB();
                                Arction.RenderingEngine.DrawData.Dispose(maskData);
                            }
                        }
                        // The rectangle saved from XB before this block is restored straight after
                        // the shadows are drawn, so later passes see the earlier value.
                        QAB.HB(shadowData, true);
                        QAB.YB(savedClip);
                    }
                    else
                    {
                        // A series whose shadow is hidden has HOB cleared.
                        shadowSeries.HOB = null;
                    }
                    // The clip section and clip shape are closed for every clipped series, whether
                    // or not its shadow was drawn.
                    if (hasClipping)
                    {
                        QAB.NB();
                        Arction.RenderingEngine.DrawData.Dispose(clipShape);
                    }
                }
                graphMask.Dispose();
                // The five deferred lists are parallel: one entry per held-back label is added to
                // each in the same iteration, and the third pass reads them by shared index.
                List<List<BatchTextDrawItem>> deferredTextItems = new List<List<BatchTextDrawItem>>();
                List<BarSeries> deferredSeries = new List<BarSeries>();
                List<RectangleF> deferredLabelRects = new List<RectangleF>();
                List<RectangleF> deferredClipRects = new List<RectangleF>();
                List<bool> deferredPreventClipping = new List<bool>();
                // Second pass: bars and labels of each series, in seriesList order.
                for (int m = 0; m < seriesCount; m++)
                {
                    BarSeries series = seriesList[m];
                    A.QC clipShape = null;
                    bool hasClipping = series.ZKB != null;
                    if (hasClipping)
                    {
                        clipShape = IKD(series, axisX.m_dMinimum, axisX.m_dMaximum, segmentTop, segmentHeight);
                    }
                    int barCount = series.IOB.C.Count;
                    // This rectangle is restored after the series' labels, whatever clipping the
                    // bars and labels set in between.
                    RectangleF savedSeriesClip = QAB.XB();
                    if (0 < barCount)
                    {
                        bool highlighted = series.IsHighlighted();
                        if (highlighted)
                        {
                            ExtensionsClass.CalculateGradient(series.m_colorBorder, Color.Black, 50d);
                        }
                        series.HB = highlighted;
                        // IOB.H is padded with fills derived from the series fill until it has at
                        // least one per bar, since XJD indexes fills by rectangle index.
                        while (series.IOB.H.Count < barCount)
                        {
                            series.IOB.H.Add(Fill.DRC(series.m_fill, true));
                        }
                        if (series.IOB.H.Count > series.IOB.C.Count)
                        {
                            for (int n = series.IOB.C.Count; n < series.IOB.H.Count; n++)
                            {
                                series.PUD(series.IOB.C.Count, series.IOB.H.Count - series.IOB.C.Count);
                            }
                        }
                        // The series' own fill values are captured before any highlight change, so
                        // they can be written back after the bars are drawn.
                        int fillCount = series.IOB.H.Count;
                        Color fillColor = series.m_fill.m_color;
                        Color gradientColor = series.m_fill.m_colorGradient;
                        Color imageTintColor = series.m_fill.m_bitmapFill.m_imageTintColor;
                        double dGradientDirection = series.m_fill.m_dGradientDirection;
                        GradientFill enumGradientFillType = series.m_fill.m_enumGradientFillType;
                        // For a highlighted series each per-bar fill is blended 50 with UR when
                        // the mode is Blink, and with DefaultColors.K when it is Simple. Blink
                        // also increments IS once per blinking series each draw.
                        if (highlighted)
                        {
                            if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                IS++;
                                for (int fillIndex = 0; fillIndex < fillCount; fillIndex++)
                                {
                                    series.IOB.H[fillIndex].m_color = ExtensionsClass.CalculateGradient(fillColor, UR, 50d);
                                    series.IOB.H[fillIndex].m_colorGradient = ExtensionsClass.CalculateGradient(gradientColor, UR, 50d);
                                    series.IOB.H[fillIndex].m_bitmapFill.m_imageTintColor = ExtensionsClass.CalculateGradient(imageTintColor, UR, 50d);
                                    series.IOB.H[fillIndex].m_enumGradientFillType = enumGradientFillType;
                                }
                            }
                            else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                for (int fillIndex = 0; fillIndex < fillCount; fillIndex++)
                                {
                                    series.IOB.H[fillIndex].m_color = ExtensionsClass.CalculateGradient(fillColor, DefaultColors.K, 50d);
                                    series.IOB.H[fillIndex].m_colorGradient = ExtensionsClass.CalculateGradient(gradientColor, DefaultColors.K, 50d);
                                    series.IOB.H[fillIndex].m_bitmapFill.m_imageTintColor = ExtensionsClass.CalculateGradient(imageTintColor, DefaultColors.K, 50d);
                                    series.IOB.H[fillIndex].m_enumGradientFillType = enumGradientFillType;
                                }
                            }
                        }
                        // Gradient directions of all per-bar fills are saved, then every fill
                        // whose IOB.F entry is negative gets the series direction mirrored as 360
                        // minus (direction mod 360). For 90 that gives 270 and for 450 also 270;
                        // for -30 the C# remainder stays -30, so the result is 390.
                        int directionCount = series.IOB.H.Count;
                        List<double> savedDirections = null;
                        if (0 < directionCount)
                        {
                            savedDirections = new List<double>(directionCount);
                            for (int dirIndex = 0; dirIndex < directionCount; dirIndex++)
                            {
                                savedDirections.Add(series.IOB.H[dirIndex].m_dGradientDirection);
                            }
                            for (int dirIndex = 0; dirIndex < directionCount; dirIndex++)
                            {
                                if (series.IOB.F[dirIndex] < 0.0)
                                {
                                    series.IOB.H[dirIndex].m_dGradientDirection = 360.0 - (dGradientDirection % 360.0);
                                }
                            }
                        }
                        // The rectangle passed to YB is chosen as in the shadow pass. For a
                        // clipped series the mask here is built from the bar rectangles
                        // themselves, with the series border width, rather than from a single
                        // rectangle.
                        if (series.m_bLimitYToStackSegment && (yaxesLayout == YAxesLayout.Stacked || yaxesLayout == YAxesLayout.Segmented))
                        {
                            RectangleF segmentRect = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
                            segmentRect.Intersect(graphRect);
                            QAB.YB(segmentRect);
                            if (hasClipping)
                            {
                                QAB.KB();
                                A.QC maskData = QAB.DC(series.IOB.C.ToArray(), Color.White, Color.White, Direction.None, series.m_fBorderWidth, Color.White);
                                QAB.JB(maskData);
                                QAB.MB(clipShape);
                                QAB.LB();
                                Arction.RenderingEngine.DrawData.Dispose(maskData);
                            }
                        }
                        else
                        {
                            QAB.YB(graphRect);
                            if (hasClipping)
                            {
                                QAB.KB();
                                A.QC maskData = QAB.DC(series.IOB.C.ToArray(), Color.White, Color.White, Direction.None, series.m_fBorderWidth, Color.White);
                                QAB.JB(maskData);
                                QAB.MB(clipShape);
                                QAB.LB();
                                Arction.RenderingEngine.DrawData.Dispose(maskData);
                            }
                        }
                        // XJD draws every bar with its own fill and an inner border in the series
                        // border color, with angle 0.
                        XJD(series.IOB.C, series.IOB.H, 0, series.m_fBorderWidth, series.m_colorBorder, hasClipping);
                        if (hasClipping)
                        {
                            QAB.NB();
                        }
                        // Gradient directions are put back from the saved list so the mirroring is
                        // not compounded on the next draw.
                        if (savedDirections != null)
                        {
                            for (int dirIndex = 0; dirIndex < directionCount; dirIndex++)
                            {
                                series.IOB.H[dirIndex].m_dGradientDirection = savedDirections[dirIndex];
                            }
                        }
                        // Highlight blending is undone by writing the captured colors and tint
                        // back to each per-bar fill; m_enumGradientFillType is left as set during
                        // highlighting.
                        if (highlighted)
                        {
                            series.m_fill.m_color = fillColor;
                            series.m_fill.m_colorGradient = gradientColor;
                            for (int fillIndex = 0; fillIndex < fillCount; fillIndex++)
                            {
                                series.IOB.H[fillIndex].m_color = fillColor;
                                series.IOB.H[fillIndex].m_colorGradient = gradientColor;
                                series.IOB.H[fillIndex].m_bitmapFill.m_imageTintColor = imageTintColor;
                            }
                        }
                    }
                    // The second-pass clip shape is disposed here, before labels, so label drawing
                    // in this pass never uses it.
                    if (clipShape != null)
                    {
                        clipShape.Dispose();
                    }
                    for (int barIndex = 0; barIndex < barCount; barIndex++)
                    {
                        RectangleF barRect = series.IOB.C[barIndex];
                        // IOB.I maps a bar to its value index; a negative entry falls back to the
                        // bar's own index, so m_aValues must then be at least barCount long.
                        int valueIndex = series.IOB.I[barIndex];
                        if (valueIndex < 0)
                        {
                            valueIndex = barIndex;
                        }
                        // Labels are drawn only when the label style is visible and the value's
                        // Text is non-empty; null and empty text are both skipped.
                        if (series.m_labelStyle.m_bVisible && series.m_aValues[valueIndex].Text != null && series.m_aValues[valueIndex].Text.Length > 0)
                        {
                            // When the WinForms font is missing, PNE is called first, since the
                            // font is required for measuring.
                            if (series.m_labelStyle.m_font.m_fontWinforms == null)
                            {
                                series.m_labelStyle.m_font.PNE();
                            }
                            Font fontWinforms = series.m_labelStyle.m_font.m_fontWinforms;
                            // The measured size in A is cached per value together with the font
                            // size in C, and TV is invoked again only when A is empty or the font
                            // size differs.
                            if (series.m_aValues[valueIndex].A == RectangleF.Empty || series.m_aValues[valueIndex].C != fontWinforms.Size)
                            {
                                series.m_aValues[valueIndex].A = (RectangleF)TV.Invoke(series.m_aValues[valueIndex].Text, fontWinforms);
                                series.m_aValues[valueIndex].C = fontWinforms.Size;
                            }
                            RectangleF labelSize = series.m_aValues[valueIndex].A;
                            // Any angle that is a multiple of 360, including 0 and -360, keeps the
                            // measured size. Otherwise width and height become the spans between
                            // the max and min outputs of RotateRect.
                            if (series.m_labelStyle.m_dAngle % 360.0 != 0.0)
                            {
                                float angleRadians = SharpDX.MathUtil.DegreesToRadians((float)series.m_labelStyle.m_dAngle);
                                float maxX;
                                float minX;
                                float maxY;
                                float minY;
                                Arction.RenderingEngine.RenderingEngineBase.RotateRect(labelSize.Width, labelSize.Height, angleRadians, out maxX, out minX, out maxY, out minY);
                                labelSize.Width = maxX - minX;
                                labelSize.Height = maxY - minY;
                            }
                            double value = series.m_aValues[valueIndex].Value;
                            Alignment horizontal = Alignment.Center;
                            Alignment vertical = Alignment.Center;
                            int labelX = 0;
                            float labelY = 0f;
                            bool preventClipping = false;
                            bool deferDrawing = false;
                            // BarCenter puts the label's vertical center at the bar's middle,
                            // rounded to a whole pixel.
                            if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarCenter)
                            {
                                labelY = MathRoutines.RoundToInt(barRect.Y + barRect.Height / 2f);
                                vertical = Alignment.Center;
                            }
                            else if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.Auto || series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom)
                            {
                                bool labelAtTop = false;
                                int distance = series.m_labelStyle.m_iDistance;
                                float borderWidth = series.m_labelStyle.m_border.m_fWidth;
                                bool reversed = series.NB.m_bReversed;
                                // Under Auto or Stack stacking, the side depends on the value sign
                                // and axis reversal: Auto puts a non-negative value on a normal
                                // axis at the top, while BarBottom puts it there only for a
                                // negative value. Under other stacking, Auto means top on a normal
                                // axis and BarBottom means top on a reversed one.
                                if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Auto || m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Stack)
                                {
                                    labelAtTop = (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.Auto
                                     && ((!reversed && 0.0 <= value) || (reversed && value < 0.0)))
                                     || (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom
                                     && ((reversed && 0.0 <= value) || (!reversed && value < 0.0)));
                                }
                                else
                                {
                                    labelAtTop = (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.Auto && !reversed)
                                     || (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom && reversed);
                                }
                                // Labels of this branch are held back for the third pass whenever
                                // stacking is anything but None, so they are drawn after the bars
                                // of every series on this Y axis.
                                deferDrawing = (m_viewXY.m_barViewOptions.m_enumStacking != BarsStacking.None);
                                if (labelAtTop)
                                {
                                    labelY = MathRoutines.RoundToInt(barRect.Y);
                                }
                                else
                                {
                                    labelY = MathRoutines.RoundToInt(barRect.Y + barRect.Height);
                                    if (!series.m_labelStyle.m_bOutside)
                                    {
                                        labelY -= labelSize.Height;
                                    }
                                    else
                                    {
                                        labelY += labelSize.Height;
                                    }
                                    distance = -distance;
                                    borderWidth = -borderWidth;
                                }
                                // Outside labels use Near alignment and move up by the distance,
                                // plus the border width for Outer borders; inside labels use Far
                                // alignment and move down. For a top label at Y 100 with distance
                                // 4 inside, labelY becomes 104.
                                if (series.m_labelStyle.m_bOutside)
                                {
                                    vertical = Alignment.Near;
                                    labelY -= distance;
                                    if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        labelY -= borderWidth;
                                    }
                                }
                                else
                                {
                                    vertical = Alignment.Far;
                                    labelY += distance;
                                    if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        labelY += borderWidth;
                                    }
                                }
                            }
                            else if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentTop)
                            {
                                preventClipping = true;
                                labelY = segmentTop;
                                if (series.m_labelStyle.m_bOutside)
                                {
                                    vertical = Alignment.Near;
                                    labelY -= series.m_labelStyle.m_iDistance;
                                    if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        labelY -= series.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                                else
                                {
                                    vertical = Alignment.Far;
                                    labelY += series.m_labelStyle.m_iDistance;
                                    if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        labelY += series.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                            }
                            else if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentBottom)
                            {
                                preventClipping = true;
                                labelY = segmentTop + segmentHeight;
                                if (series.m_labelStyle.m_bOutside)
                                {
                                    vertical = Alignment.Far;
                                    labelY += series.m_labelStyle.m_iDistance;
                                    if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        labelY += series.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                                else
                                {
                                    vertical = Alignment.Near;
                                    labelY -= series.m_labelStyle.m_iDistance;
                                    if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        labelY -= series.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                            }
                            // Horizontal placement mirrors the vertical rules, except that border
                            // widths are cast to int and lose their fraction; a width of 1.5 moves
                            // the label 1 pixel.
                            if (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft)
                            {
                                labelX = MathRoutines.RoundToInt(barRect.X);
                                if (series.m_labelStyle.m_bOutside)
                                {
                                    horizontal = Alignment.Near;
                                    labelX -= series.m_labelStyle.m_iDistance;
                                    if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        labelX -= (int)series.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                                else
                                {
                                    horizontal = Alignment.Far;
                                    labelX += series.m_labelStyle.m_iDistance;
                                    if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        labelX += (int)series.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                            }
                            else if (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarCenter)
                            {
                                labelX = MathRoutines.RoundToInt(barRect.X + barRect.Width / 2f);
                                horizontal = Alignment.Center;
                            }
                            else if (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight)
                            {
                                labelX = MathRoutines.RoundToInt(barRect.X + barRect.Width);
                                if (series.m_labelStyle.m_bOutside)
                                {
                                    horizontal = Alignment.Far;
                                    labelX += series.m_labelStyle.m_iDistance;
                                    if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        labelX += (int)series.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                                else
                                {
                                    horizontal = Alignment.Near;
                                    labelX -= series.m_labelStyle.m_iDistance;
                                    if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        labelX -= (int)series.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                            }
                            // The style offset is added last, after alignment, distance and border
                            // adjustments.
                            labelX += series.m_labelStyle.m_offset.m_iX;
                            labelY += series.m_labelStyle.m_offset.m_iY;
                            // The saved rectangle stays GDIRectFEmpty unless the label is marked
                            // to avoid clipping. In that case the current XB rectangle is saved
                            // and GDIRectFEmpty is handed to YB, and the saved rectangle is
                            // restored once this label is finished.
                            RectangleF savedClip = this.GDIRectFEmpty;
                            if (preventClipping)
                            {
                                savedClip = QAB.XB();
                                QAB.YB(this.GDIRectFEmpty);
                            }
                            else
                            {
                                QAB.YB(graphRect);
                            }
                            List<BatchTextDrawItem> textItems = new List<BatchTextDrawItem>();
                            RectangleF textRect = series.m_aValues[valueIndex].A;
                            // XDB is swapped for a fresh measurement that BatchTextDrawItem
                            // receives by ref, and the earlier XDB is put back after the label.
                            RectangleF savedTextRect = series.m_labelStyle.XDB;
                            series.m_labelStyle.XDB = (RectangleF)TV.Invoke(series.m_aValues[valueIndex].Text, fontWinforms);
                            BatchTextDrawItem textItem = new BatchTextDrawItem(series, null, series.m_aValues[valueIndex].Text, new PointFloat(labelX, labelY), fontWinforms, series.m_labelStyle.m_color, horizontal, vertical, series.m_labelStyle.m_dAngle, ref series.m_labelStyle.XDB);
                            textItem.m_rectFTextMeasured = (RectangleF)TV.Invoke(series.m_aValues[valueIndex].Text, fontWinforms);
                            PointFloat labelCenter = JZC(textItem, TV);
                            // The label box is centered on the point from JZC and sized from the
                            // cached unrotated text size, not from the rotated labelSize.
                            RectangleF labelRect = new RectangleF(labelCenter.X - textRect.Width / 2f, labelCenter.Y - textRect.Height / 2f, textRect.Width, textRect.Height);
                            // Labels are culled by graphRect's left and right and by 0 and JS
                            // vertically; culled labels are neither drawn nor deferred.
                            bool outOfView = labelRect.Right < left || right < labelRect.Left || labelRect.Bottom < 0f || JS < labelRect.Top;
                            if (!outOfView)
                            {
                                // A deferred label's series, box and clip data are queued now; its
                                // text items are queued further down in this same iteration, so
                                // index alignment across the lists is kept.
                                if (deferDrawing)
                                {
                                    deferredSeries.Add(series);
                                    deferredLabelRects.Add(labelRect);
                                    deferredClipRects.Add(savedClip);
                                    deferredPreventClipping.Add(preventClipping);
                                }
                                else
                                {
                                    if (series.m_bLimitYToStackSegment && (yaxesLayout == YAxesLayout.Stacked || yaxesLayout == YAxesLayout.Segmented))
                                    {
                                        RectangleF segmentRect = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
                                        segmentRect.Intersect(labelRect);
                                        QAB.YB(segmentRect);
                                    }
                                    else
                                    {
                                        QAB.YB(labelRect);
                                    }
                                    // The label background and border are drawn with SKD, with the
                                    // fill flag set to true for inside labels, under a clip that
                                    // is the label box, cut to the segment when stack-segment
                                    // limiting applies.
                                    SKD(labelRect, new PointFloat(0.5f, 0.5f), series.m_labelStyle.m_fill, !series.m_labelStyle.m_bOutside, m_viewXY.XCC, series.m_labelStyle.m_dAngle, series.m_labelStyle.m_border.m_style, series.m_labelStyle.m_border.m_fWidth, series.m_labelStyle.m_border.m_color1, series.m_labelStyle.m_border.m_color2);
                                }
                                // Shadow text items come from the label shadow and precede the
                                // main item, so they are drawn first.
                                if (series.m_labelStyle.m_shadow != null)
                                {
                                    textItems.AddRange(series.m_labelStyle.m_shadow.FXD(textItem));
                                }
                                textItems.Add(textItem);
                                if (deferDrawing)
                                {
                                    deferredTextItems.Add(textItems);
                                }
                                else
                                {
                                    // Immediate text uses the segment clip under stack-segment
                                    // limiting; otherwise outside labels get GDIRectFEmpty and
                                    // inside labels get graphRect.
                                    if (series.m_bLimitYToStackSegment && (yaxesLayout == YAxesLayout.Stacked || yaxesLayout == YAxesLayout.Segmented))
                                    {
                                        RectangleF segmentRect = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
                                        segmentRect.Intersect(graphRect);
                                        QAB.YB(segmentRect);
                                    }
                                    else if (series.m_labelStyle.m_bOutside)
                                    {
                                        QAB.YB(this.GDIRectFEmpty);
                                    }
                                    else
                                    {
                                        QAB.YB(graphRect);
                                    }
                                    QAB.WB(textItems);
                                }
                            }
                            series.m_labelStyle.XDB = savedTextRect;
                            if (preventClipping)
                            {
                                QAB.YB(savedClip);
                            }
                        }
                    }
                    QAB.YB(savedSeriesClip);
                    // GEC(false) is called for every series in seriesList once its bars and labels
                    // are done, including series with no bars.
                    series.GEC(false);
                }
                // Third pass: labels held back during stacking are drawn in the order they were
                // queued, after all bars of this Y axis.
                if (0 < deferredSeries.Count)
                {
                    int deferredCount = deferredSeries.Count;
                    for (int index = 0; index < deferredCount; index++)
                    {
                        BarSeries deferred = deferredSeries[index];
                        RectangleF labelRect = deferredLabelRects[index];
                        List<BatchTextDrawItem> renderItems = deferredTextItems[index];
                        bool preventClippingOnStackSegment = deferredPreventClipping[index];
                        RectangleF clipNonStackSegment = deferredClipRects[index];
                        A.QC clipShape = null;
                        bool hasClipping = deferred.ZKB != null;
                        // For a clipped series a clip shape is built again from the axis limits
                        // and segment, and the clip section is opened with SAB as its mask.
                        if (hasClipping)
                        {
                            clipShape = IKD(deferred, axisX.m_dMinimum, axisX.m_dMaximum, segmentTop, segmentHeight);
                            QAB.KB();
                            QAB.JB(SAB);
                            QAB.MB(clipShape);
                            QAB.LB();
                        }
                        if (deferred.m_bLimitYToStackSegment && (yaxesLayout == YAxesLayout.Stacked || yaxesLayout == YAxesLayout.Segmented))
                        {
                            RectangleF segmentRect = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
                            segmentRect.Intersect(labelRect);
                            QAB.YB(segmentRect);
                        }
                        else
                        {
                            QAB.YB(labelRect);
                        }
                        // The clip shape is disposed here, before the background and text of this
                        // label are drawn.
                        Arction.RenderingEngine.DrawData.Dispose(clipShape);
                        // The background and border are drawn as in the immediate path, then the
                        // text is drawn under the segment clip or under graphRect.
                        SKD(labelRect, new PointFloat(0.5f, 0.5f), deferred.m_labelStyle.m_fill, !deferred.m_labelStyle.m_bOutside, m_viewXY.XCC, deferred.m_labelStyle.m_dAngle, deferred.m_labelStyle.m_border.m_style, deferred.m_labelStyle.m_border.m_fWidth, deferred.m_labelStyle.m_border.m_color1, deferred.m_labelStyle.m_border.m_color2);
                        if (deferred.m_bLimitYToStackSegment && (yaxesLayout == YAxesLayout.Stacked || yaxesLayout == YAxesLayout.Segmented))
                        {
                            RectangleF segmentRect = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
                            segmentRect.Intersect(graphRect);
                            QAB.YB(segmentRect);
                        }
                        else
                        {
                            QAB.YB(graphRect);
                        }
                        QAB.WB(renderItems);
                        if (preventClippingOnStackSegment)
                        {
                            QAB.YB(clipNonStackSegment);
                        }
                        // The clip section opened for this label's series is closed after its
                        // text, so each deferred label has its own section.
                        if (hasClipping)
                        {
                            QAB.NB();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Draws each rectangle in rects with the fill at the same index through SKD. fills must
        /// have at least as many entries as rects. Every bar shares the rectangle read from XB once
        /// before the loop, the given angle, an Inner border and borderColor for both border
        /// colors. An empty list draws nothing.
        /// </summary>
        void XJD(List<RectangleF> rects, List<Fill> fills, int angle, float borderWidth, Color borderColor, bool useClipShape)
        {
            int count = rects.Count;
            RectangleF clipRect = QAB.XB();
            for (int i = 0; i < count; i++)
            {
                RectangleF rect = rects[i];
                Fill fill = fills[i];
                PointFloat alignmentPoint = new PointFloat(0.5f, 0.5f);
                this.SKD(
                    rect,
                    alignmentPoint,
                    fill,
                    useClipShape,
                    clipRect,
                    angle,
                    BorderType.Inner,
                    borderWidth,
                    borderColor,
                    borderColor);
            }
        }
    }
}
