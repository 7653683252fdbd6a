/*
 * Draws every bar series bound to one X axis, working through each Y axis in turn. For each Y axis
 * it collects the visible series that match both axes and passes them to GPC, FPC and EPC together
 * with a group list. Each series' XIB and YIB are cleared when it is collected and read back
 * afterwards as per-bar rectangles and numbers. Drawing then runs in passes: all shadows first,
 * then each series' fills with any highlight and its labels, and last the labels deferred when
 * bars are stacked. The clip is saved with m_rd.TG and put back with m_rd.SG around each step.
 * When a series has a UE, a stencil mask from HLC is set up with UG and VG and closed with WG.
 */
using A;
using Arction.WPF.LightningChartUltimate.Axes;
using Arction.WPF.LightningChartUltimate.SeriesXY;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Controls;
using ClearFlags = SharpDX.Direct3D9.ClearFlags;
using MathUtil = SharpDX.MathUtil;

namespace Arction.WPF.LightningChartUltimate
{
	/// <summary>
	/// Chart control.
	/// </summary>
	/// <threadsafety static="true" instance="false" />
    public sealed partial class LightningChartUltimate : ContentControl, IChartNode
    {
        /// <summary>
        /// Handles each Y axis in m_viewXY.m_listYAxes on its own, repeating collection, layout and
        /// drawing per axis. graphRect is the default clip and the bounds for culling shadows and
        /// labels. A ChartException from a failed check leaves the Y axes after it undrawn.
        /// </summary>
        private void DPC(AxisX xAxis, Rectangle graphRect)
        {
            float segmentTop = 0f;
            float segmentHeight = 0f;
            int yAxisCount = m_viewXY.m_listYAxes.Count;
            for (int i = 0; i < yAxisCount; i++)
            {
                var yAxis = m_viewXY.m_listYAxes[i];
                // The segment top and height returned here are used for the zero level, the HLC
                // masks, the segment-limited clip rectangles and the StackSegment label positions
                // of this Y axis.
                yAxis.GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);
                var barSeriesList = new List<BarSeries>();
                int maxValueCount = 0;
                int groupOffset = -1;
                int groupCount = 0;
                // zeroLevel is the pixel position of value 0.0 in this segment, computed by YFC
                // and passed to EPC only.
                float zeroLevel = yAxis.YFC(0.0, segmentTop, segmentHeight);
                // excluded is declared outside the series loop and passed by ref to SVB for each
                // candidate, so whatever SVB leaves in it is what the visibility test below reads.
                bool excluded = false;
                int seriesCount = m_viewXY.m_listBarSeries.Count;
                for (int j = 0; j < seriesCount; j++)
                {
                    var candidate = m_viewXY.m_listBarSeries[j];
                    // A candidate with a null A or B gets its sub-node owners set to m_viewXY
                    // before the RED and SED checks run.
                    if (candidate.A == null || candidate.B == null)
                    {
                        candidate.SetSubNodeOwners(m_viewXY);
                    }
                    // A failed RED or SED check throws ChartException with
                    // InvalidAxisIndexForSeries, ending the whole call rather than skipping the
                    // series.
                    if (!m_viewXY.RED(candidate))
                    {
                        throw new ChartException(ErrorType.InvalidAxisIndexForSeries, DK.B(23230), DateTime.Now);
                    }
                    if (!m_viewXY.SED(candidate))
                    {
                        throw new ChartException(ErrorType.InvalidAxisIndexForSeries, DK.B(23353), DateTime.Now);
                    }
                    candidate.SVB(ref excluded);
                    // A series is kept only when it is visible, its JB is this Y axis, its IB is
                    // xAxis and SVB did not set excluded. Its XIB and YIB are emptied here, so
                    // nothing from an earlier call stays in them.
                    if (candidate.m_bVisible && candidate.JB == yAxis && candidate.IB == xAxis && !excluded)
                    {
                        candidate.XIB.Clear();
                        candidate.YIB.Clear();
                        barSeriesList.Add(candidate);
                        // maxValueCount ends as the longest m_aValues among kept series. For
                        // lengths 3, 5 and 4 it ends at 5, and GPC receives it.
                        if (candidate.m_aValues.Length > maxValueCount)
                        {
                            maxValueCount = candidate.m_aValues.Length;
                        }
                    }
                }
                // The list is assigned to yAxis.PCB before GPC fills it, so PCB holds the same
                // list instance that GPC and EPC work on.
                var groups = new List<KH>();
                yAxis.PCB = groups;
                // GPC returns the number of series to draw. Both drawing passes use only the first
                // visibleSeriesCount entries of barSeriesList.
                int visibleSeriesCount = GPC(barSeriesList, maxValueCount, groups);
                groupCount = groups.Count;
                // groupOffset starts at -1 and is replaced by what FPC returns. That value then
                // goes to EPC with the group count and zero level.
                groupOffset = FPC(xAxis, groupOffset, groupCount, groups);
                RectangleF groupBounds;
                groupBounds = default(RectangleF);
                EPC(xAxis, segmentTop, segmentHeight, yAxis, groupOffset, groupCount, zeroLevel, groups, ref groupBounds);
                // AS and BS are cleared on every pass, so a Y axis with no groups leaves both
                // null. Otherwise they hold the first and last group.
                yAxis.AS = null;
                yAxis.BS = null;
                if (groupCount > 0)
                {
                    yAxis.AS = groups[0];
                    yAxis.BS = groups[groups.Count - 1];
                }
                // The graph edges are kept as floats for the shadow culling test and the
                // horizontal label culling test.
                float left = graphRect.Left;
                float right = graphRect.Right;
                float top = graphRect.Top;
                float bottom = graphRect.Bottom;
                // Layered is the layout used when m_viewXY.m_axisLayout is null. The layout
                // decides whether drawing is clipped to this axis' segment.
                YAxesLayout yAxesLayout = YAxesLayout.Layered;
                if (m_viewXY.m_axisLayout != null)
                {
                    yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
                }
                // First pass: the shadows of all drawn series are issued before any bar fill, so
                // every shadow is drawn before every bar.
                for (int seriesIndex = 0; seriesIndex < visibleSeriesCount; seriesIndex++)
                {
                    var series = barSeriesList[seriesIndex];
                    XI clipMask = null;
                    // A non-null UE enables stencil masking. HLC builds the mask from the X axis
                    // range and this segment, the stencil is cleared to 0, and UG(KW) is called.
                    // The WG below closes this even when the shadow is hidden.
                    bool useClipMask = series.UE != null;
                    if (useClipMask)
                    {
                        clipMask = HLC(series, xAxis.m_dMinimum, xAxis.m_dMaximum, segmentTop, segmentHeight);
                        m_rd.TD.Clear(ClearFlags.Stencil, DBB, 1f, 0);
                        m_rd.UG(KW);
                    }
                    if (series.m_shadow.m_bVisible)
                    {
                        // The current clip is captured so it can be put back once the shadow is
                        // drawn.
                        RectangleF previousClip = m_rd.TG();
                        m_rd.SG(graphRect);
                        var shadowRects = new RectangleF[series.XIB.Count];
                        for (int rectIndex = 0; rectIndex < series.XIB.Count; rectIndex++)
                        {
                            RectangleF barRect = series.XIB[rectIndex];
                            // The test uses the box that spans both the bar and the bar moved by
                            // the shadow offset. For example, with Right 10 and offset X -15 the
                            // box's right edge is max(-5, 10) = 10. If graphRect.Left is 20, that
                            // gives 10 < 20, so the shadow is culled.
                            bool outside = Math.Max(barRect.Right + series.m_shadow.m_offset.m_iX, barRect.Right) < left || right < Math.Min(barRect.Left, barRect.Left + series.m_shadow.m_offset.m_iX) || Math.Max(barRect.Bottom, barRect.Bottom + series.m_shadow.m_offset.m_iY) < top || bottom < Math.Min(barRect.Top, barRect.Top + series.m_shadow.m_offset.m_iY);
                            if (!outside)
                            {
                                shadowRects[rectIndex].X = barRect.X + series.m_shadow.m_offset.m_iX;
                                shadowRects[rectIndex].Y = barRect.Y + series.m_shadow.m_offset.m_iY;
                                shadowRects[rectIndex].Width = barRect.Width;
                                shadowRects[rectIndex].Height = barRect.Height;
                            }
                            else
                            {
                                // A culled entry gets zero width instead of being removed, so
                                // shadowRects stays index-aligned with XIB.
                                shadowRects[rectIndex].Width = 0f;
                            }
                        }
                        // ZH gets the shadow color in all three color slots, and its result is
                        // kept in WIB for the WI call below. WIB is set to null when the shadow is
                        // hidden.
                        series.WIB = m_rd.ZH(shadowRects, series.m_shadow.m_color, series.m_shadow.m_color, Direction.None, 0f, series.m_shadow.m_color);
                        // The clip is limited to this Y axis' segment when the series has
                        // m_bLimitYToStackSegment in Stacked layout, and always in Segmented
                        // layout. Intersecting with graphRect keeps the band inside the graph.
                        if ((series.m_bLimitYToStackSegment && yAxesLayout == YAxesLayout.Stacked) || yAxesLayout == YAxesLayout.Segmented)
                        {
                            RectangleF segmentRect = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
                            segmentRect.Intersect(graphRect);
                            m_rd.SG(segmentRect);
                            if (useClipMask)
                            {
                                // With a mask, a white ZH of the segment rectangle goes to UG, and
                                // then VG receives the HLC mask.
                                m_rd.UG(m_rd.ZH(new RectangleF[]
								{
									segmentRect
								}, Color.White, Color.White, Direction.None, 0f, Color.White));
                                m_rd.VG(clipMask);
                            }
                        }
                        else
                        {
                            m_rd.SG(graphRect);
                            if (useClipMask)
                            {
                                // The same white-rectangle-then-mask sequence is used, built on
                                // the whole graph rectangle.
                                m_rd.UG(m_rd.ZH(new RectangleF[]
								{
									graphRect
								}, Color.White, Color.White, Direction.None, 0f, Color.White));
                                m_rd.VG(clipMask);
                            }
                        }
                        m_rd.WI(series.WIB);
                        // The clip captured before the shadow is put back.
                        m_rd.SG(previousClip);
                    }
                    else
                    {
                        series.WIB = null;
                    }
                    if (useClipMask)
                    {
                        m_rd.WG();
                    }
                }
                var labelTexts = new List<List<HH>>();
                var labelSeries = new List<BarSeries>();
                var labelRects = new List<RectangleF>();
                var labelClips = new List<RectangleF>();
                var labelClipFlags = new List<bool>();
                // Second pass: bar fills, highlight colors and labels for each series. Labels are
                // either drawn at once or queued for the final loop.
                for (int seriesIndex = 0; seriesIndex < visibleSeriesCount; seriesIndex++)
                {
                    var series = barSeriesList[seriesIndex];
                    XI clipMask = null;
                    bool useClipMask = series.UE != null;
                    if (useClipMask)
                    {
                        clipMask = HLC(series, xAxis.m_dMinimum, xAxis.m_dMaximum, segmentTop, segmentHeight);
                    }
                    // barCount comes from XIB. savedClip is the clip restored after this series'
                    // labels.
                    int barCount = series.XIB.Count;
                    RectangleF savedClip = m_rd.TG();
                    if (0 < barCount)
                    {
                        // A series counts as highlighted when SE is set, or when K is not None and
                        // m_mouseHighlight is not None. The result is also stored in RE.
                        bool highlighted = series.SE || (series.K != MouseOverCursor.None && series.m_mouseHighlight != MouseOverHighlight.None);
                        if (highlighted)
                        {
                            ChartTools.CalcGradient(series.m_colorBorder, Color.Black, 50.0);
                        }
                        series.RE = highlighted;
                        // The bitmap fill texture is rebuilt when the style is Bitmap and an image
                        // is set, and either TT is null or QH(TT) is true. It uses the image alpha
                        // from m_btImageAlpha.
                        if (series.m_fill.m_enumStyle == RectFillStyle.Bitmap && series.m_fill.m_bitmapFill.m_image != null && (series.m_fill.m_bitmapFill.TT == null || m_rd.QH(series.m_fill.m_bitmapFill.TT)))
                        {
                            series.m_fill.m_bitmapFill.TT = m_rd.JH(series.m_fill.m_bitmapFill.m_image, series.m_fill.m_bitmapFill.m_btImageAlpha, false);
                        }
                        // ZIB is grown with CCD copies of the series fill until it has at least
                        // barCount entries. When ZIB is longer than XIB, JHD gets the start index
                        // XIB.Count and the surplus. For example, 7 fills and 5 bars give JHD(5,
                        // 2).
                        while (series.ZIB.Count < barCount)
                        {
							series.ZIB.Add(Fill.CCD(series.m_fill, true));
						}
						if (series.ZIB.Count > series.XIB.Count)
                        {
							for (int extraIndex = series.XIB.Count; extraIndex < series.ZIB.Count; extraIndex++)
                            {
								series.JHD(series.XIB.Count, series.ZIB.Count - series.XIB.Count);
							}
						}
                        // The base fill colors, tint, gradient direction and gradient type are
                        // captured before the per-bar fills are tinted. They are written back
                        // after drawing.
                        int fillCount = series.ZIB.Count;
                        Color color = series.m_fill.m_color;
                        Color colorGradient = series.m_fill.m_colorGradient;
                        Color imageTintColor = series.m_fill.m_bitmapFill.m_imageTintColor;
                        double dGradientDirection = series.m_fill.m_dGradientDirection;
                        GradientFill enumGradientFillType = series.m_fill.m_enumGradientFillType;
                        if (highlighted)
                        {
                            // Blink increments QZ for each highlighted series drawn and blends
                            // every per-bar color, gradient color and tint 50 with BZ. Simple
                            // blends them 50 with DefaultColors.I instead.
                            if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                            {
                                QZ++;
                                for (int fillIndex = 0; fillIndex < fillCount; fillIndex++)
                                {
                                    series.ZIB[fillIndex].m_color = ChartTools.CalcGradient(color, BZ, 50.0);
                                    series.ZIB[fillIndex].m_colorGradient = ChartTools.CalcGradient(colorGradient, BZ, 50.0);
                                    series.ZIB[fillIndex].m_bitmapFill.m_imageTintColor = ChartTools.CalcGradient(imageTintColor, BZ, 50.0);
                                    series.ZIB[fillIndex].m_enumGradientFillType = enumGradientFillType;
                                }
                            }
                            else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
                            {
                                for (int fillIndex = 0; fillIndex < fillCount; fillIndex++)
                                {
                                    series.ZIB[fillIndex].m_color = ChartTools.CalcGradient(color, DefaultColors.I, 50.0);
                                    series.ZIB[fillIndex].m_colorGradient = ChartTools.CalcGradient(colorGradient, DefaultColors.I, 50.0);
                                    series.ZIB[fillIndex].m_bitmapFill.m_imageTintColor = ChartTools.CalcGradient(imageTintColor, DefaultColors.I, 50.0);
                                    series.ZIB[fillIndex].m_enumGradientFillType = enumGradientFillType;
                                }
                            }
                        }
                        // The gradient direction of every fill is saved. For each bar whose YIB
                        // value is negative, the direction is set to 360 − (series direction %
                        // 360), so 90 gives 270 and 450 also gives 270. The saved values are
                        // restored after YOC, so the change lasts only for this draw.
                        int directionCount = series.ZIB.Count;
                        List<double> savedDirections = null;
                        if (0 < directionCount)
                        {
                            savedDirections = new List<double>(directionCount);
                            for (int fillIndex = 0; fillIndex < directionCount; fillIndex++)
                            {
                                savedDirections.Add(series.ZIB[fillIndex].m_dGradientDirection);
                            }
                            for (int fillIndex = 0; fillIndex < directionCount; fillIndex++)
                            {
                                if (series.YIB[fillIndex] < 0.0)
                                {
                                    series.ZIB[fillIndex].m_dGradientDirection = 360.0 - dGradientDirection % 360.0;
                                }
                            }
                        }
                        // The same segment-or-graph clip rule as for shadows applies. Here the
                        // stencil is cleared again and the white mask is built from the bar
                        // rectangles themselves, with the series border width.
                        if ((series.m_bLimitYToStackSegment && yAxesLayout == YAxesLayout.Stacked) || yAxesLayout == YAxesLayout.Segmented)
                        {
                            RectangleF segmentRect = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
                            segmentRect.Intersect(graphRect);
                            m_rd.SG(segmentRect);
                            if (useClipMask)
                            {
                                m_rd.TD.Clear(ClearFlags.Stencil, DBB, 1f, 0);
                                m_rd.UG(m_rd.ZH(series.XIB.ToArray(), Color.White, Color.White, Direction.None, series.m_fBorderWidth, Color.White));
                                m_rd.VG(clipMask);
                            }
                        }
                        else
                        {
                            m_rd.SG(graphRect);
                            if (useClipMask)
                            {
                                m_rd.TD.Clear(ClearFlags.Stencil, DBB, 1f, 0);
                                m_rd.UG(m_rd.ZH(series.XIB.ToArray(), Color.White, Color.White, Direction.None, series.m_fBorderWidth, Color.White));
                                m_rd.VG(clipMask);
                            }
                        }
                        // YOC draws the bar rectangles with their per-bar fills, the series border
                        // width and the border color, and is told whether the stencil mask is
                        // active.
                        YOC(series.XIB, series.ZIB, 0.0, series.m_fBorderWidth, series.m_colorBorder, useClipMask);
                        if (useClipMask)
                        {
                            m_rd.WG();
                        }
                        if (savedDirections != null)
                        {
                            for (int fillIndex = 0; fillIndex < directionCount; fillIndex++)
                            {
                                series.ZIB[fillIndex].m_dGradientDirection = savedDirections[fillIndex];
                            }
                        }
                        // After a highlight, m_fill gets back the captured color and gradient
                        // color. Every per-bar fill gets back the color, gradient color and tint
                        // it had before the blend.
                        if (highlighted)
                        {
                            series.m_fill.m_color = color;
                            series.m_fill.m_colorGradient = colorGradient;
                            for (int fillIndex = 0; fillIndex < fillCount; fillIndex++)
                            {
                                series.ZIB[fillIndex].m_color = color;
                                series.ZIB[fillIndex].m_colorGradient = colorGradient;
                                series.ZIB[fillIndex].m_bitmapFill.m_imageTintColor = imageTintColor;
                            }
                        }
                    }
                    // A label is made only when the label style is visible and the bar's value has
                    // non-empty Text. A series with no bars skips this loop.
                    for (int barIndex = 0; barIndex < barCount; barIndex++)
                    {
                        RectangleF barRect = series.XIB[barIndex];
                        if (series.m_labelStyle.m_bVisible && series.m_aValues[barIndex].Text != null && series.m_aValues[barIndex].Text.Length > 0)
                        {
                            // VLD runs when the label font has no WinForms font yet, and the font
                            // is read right after.
                            if (series.m_labelStyle.m_font.m_fontWinforms == null)
                            {
                                series.m_labelStyle.m_font.VLD();
                            }
                            Font fontWinforms = series.m_labelStyle.m_font.m_fontWinforms;
                            // The measured text rectangle is cached in the value's A and the font
                            // size in its B. Measuring with FJ happens again only when A is empty
                            // or the font size has changed.
                            if (series.m_aValues[barIndex].A == RectangleF.Empty || series.m_aValues[barIndex].B != fontWinforms.Size)
                            {
                                series.m_aValues[barIndex].A = m_rd.FJ(series.m_aValues[barIndex].Text, fontWinforms);
                                series.m_aValues[barIndex].B = fontWinforms.Size;
                            }
                            RectangleF labelSize = series.m_aValues[barIndex].A;
                            // Any angle that is not a multiple of 360, as IEEERemainder tests it,
                            // is handled as rotated. SJ's extents then replace the size with the
                            // rotated bounding box. 0, 360 and -720 keep the plain size.
                            if (Math.IEEERemainder(series.m_labelStyle.m_dAngle, 360.0) != 0.0)
                            {
                                float angleRadians = MathUtil.DegreesToRadians((float)series.m_labelStyle.m_dAngle);
                                float maxX;
                                float maxY;
                                float minX;
                                float minY;
                                JJ.SJ(labelSize.Width, labelSize.Height, angleRadians, out maxX, out minX, out maxY, out minY);
                                labelSize.Width = maxX - minX;
                                labelSize.Height = maxY - minY;
                            }
                            double value = series.m_aValues[barIndex].Value;
                            Alignment enumHorizAlign = Alignment.Center;
                            Alignment enumVertAlign = Alignment.Center;
                            int labelX = 0;
                            float labelY = 0f;
                            bool clipToSegment = false;
                            bool deferLabel = false;
                            // BarCenter puts the anchor at the rounded vertical middle of the bar
                            // with Center alignment. BarTop and BarBottom anchor at an edge picked
                            // by anchorAtBarY.
                            if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarCenter)
                            {
                                labelY = MathRoutines.RoundToInt(barRect.Y + barRect.Height / 2f);
                                enumVertAlign = Alignment.Center;
                            }
                            else if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop || series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom)
                            {
                                bool anchorAtBarY;
                                int distance = series.m_labelStyle.m_iDistance;
                                float fWidth = series.m_labelStyle.m_border.m_fWidth;
                                if (m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Default || m_viewXY.m_barViewOptions.m_enumStacking == BarsStacking.Stack)
                                {
                                    // With Default or Stack stacking the edge depends on the
                                    // value's sign and on whether JB is reversed. For example,
                                    // BarTop on a normal axis anchors at barRect.Y for 5 and at
                                    // the bottom edge for -5. Other stacking modes use only the
                                    // alignment and reversal.
                                    anchorAtBarY = ((series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop && !series.JB.m_bReversed && 0.0 <= value) || (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop && series.JB.m_bReversed && value < 0.0) || (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom && series.JB.m_bReversed && 0.0 <= value) || (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom && !series.JB.m_bReversed && value < 0.0));
                                }
                                else
                                {
                                    anchorAtBarY = ((series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarTop && !series.JB.m_bReversed) || (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.BarBottom && series.JB.m_bReversed));
                                }
                                // Every stacking mode except None defers the label to the final
                                // loop, after all series' bars and their immediate labels are
                                // drawn.
                                deferLabel = (m_viewXY.m_barViewOptions.m_enumStacking != BarsStacking.None);
                                if (anchorAtBarY)
                                {
                                    labelY = MathRoutines.RoundToInt(barRect.Y);
                                }
                                else
                                {
                                    // At the bottom edge the label height is subtracted when
                                    // inside and added when outside. Distance and border width are
                                    // negated so the shifts below move the other way. For example,
                                    // bottom 200, height 12, inside and distance 4 give 200 − 12 −
                                    // 4 = 184.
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
                                    fWidth = -fWidth;
                                }
                                // Outside labels use Near alignment and move up by the distance
                                // and, for an Outer border, its width. Inside labels use Far
                                // alignment and move down by the same amounts.
                                if (series.m_labelStyle.m_bOutside)
                                {
                                    enumVertAlign = Alignment.Near;
                                    labelY -= distance;
                                    if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        labelY -= fWidth;
                                    }
                                }
                                else
                                {
                                    enumVertAlign = Alignment.Far;
                                    labelY += distance;
                                    if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        labelY += fWidth;
                                    }
                                }
                            }
                            else if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentTop)
                            {
                                // StackSegmentTop anchors at the segment top and marks the label
                                // for the clip save and restore around it. Outside moves it up and
                                // inside moves it down, by the distance and any Outer border
                                // width.
                                clipToSegment = true;
                                labelY = segmentTop;
                                if (series.m_labelStyle.m_bOutside)
                                {
                                    enumVertAlign = Alignment.Near;
                                    labelY -= series.m_labelStyle.m_iDistance;
                                    if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        labelY -= series.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                                else
                                {
                                    enumVertAlign = Alignment.Far;
                                    labelY += series.m_labelStyle.m_iDistance;
                                    if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        labelY += series.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                            }
                            else if (series.m_labelStyle.m_enumVertAlign == BarsTitleVerticalAlign.StackSegmentBottom)
                            {
                                // StackSegmentBottom anchors at the segment bottom. Here outside
                                // moves the label down with Far alignment and inside moves it up
                                // with Near alignment.
                                clipToSegment = true;
                                labelY = segmentTop + segmentHeight;
                                if (series.m_labelStyle.m_bOutside)
                                {
                                    enumVertAlign = Alignment.Far;
                                    labelY += series.m_labelStyle.m_iDistance;
                                    if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        labelY += series.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                                else
                                {
                                    enumVertAlign = Alignment.Near;
                                    labelY -= series.m_labelStyle.m_iDistance;
                                    if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        labelY -= series.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                            }
                            // Horizontal placement works like the vertical edges. BarLeft anchors
                            // at the left edge, BarCenter at the middle and BarRight at the right
                            // edge. The border width is truncated to int because labelX is an int,
                            // so 2.7 adds 2.
                            if (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarLeft)
                            {
                                labelX = MathRoutines.RoundToInt(barRect.X);
                                if (series.m_labelStyle.m_bOutside)
                                {
                                    enumHorizAlign = Alignment.Near;
                                    labelX -= series.m_labelStyle.m_iDistance;
                                    if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        labelX -= (int)series.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                                else
                                {
                                    enumHorizAlign = Alignment.Far;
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
                                enumHorizAlign = Alignment.Center;
                            }
                            else if (series.m_labelStyle.m_enumHorizAlign == BarsTitleHorizontalAlign.BarRight)
                            {
                                labelX = MathRoutines.RoundToInt(barRect.X + barRect.Width);
                                if (series.m_labelStyle.m_bOutside)
                                {
                                    enumHorizAlign = Alignment.Far;
                                    labelX += series.m_labelStyle.m_iDistance;
                                    if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        labelX += (int)series.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                                else
                                {
                                    enumHorizAlign = Alignment.Near;
                                    labelX -= series.m_labelStyle.m_iDistance;
                                    if (series.m_labelStyle.m_border.m_style == BorderType.Outer)
                                    {
                                        labelX -= (int)series.m_labelStyle.m_border.m_fWidth;
                                    }
                                }
                            }
                            // The style's pixel offset is added after alignment, so it shifts
                            // every placement mode the same way.
                            labelX += series.m_labelStyle.m_offset.m_iX;
                            labelY += series.m_labelStyle.m_offset.m_iY;
                            // For segment-anchored labels the current clip is saved and
                            // SG(Rectangle.Empty) is called, and the saved clip is restored once
                            // the label is done. Other labels get graphRect.
                            RectangleF emptyDrawingRegion = Rectangle.Empty;
                            if (clipToSegment)
                            {
                                emptyDrawingRegion = m_rd.TG();
                                m_rd.SG(Rectangle.Empty);
                            }
                            else
                            {
                                m_rd.SG(graphRect);
                            }
                            var texts = new List<HH>();
                            RectangleF textRect = series.m_aValues[barIndex].A;
                            // The text item carries the anchor, both alignments, the color and the
                            // angle, and textRect is passed by ref. HZC with FJ returns a point,
                            // and labelBounds is textRect's size centered on it.
                            var text = new HH(series, null, series.m_aValues[barIndex].Text, new PointFloat(labelX, labelY), fontWinforms, series.m_labelStyle.m_color, enumHorizAlign, enumVertAlign, series.m_labelStyle.m_dAngle, ref textRect);
                            PointFloat point = HZC(text, m_rd.FJ);
                            var labelBounds = new RectangleF(point.X - textRect.Width / 2f, point.Y - textRect.Height / 2f, textRect.Width, textRect.Height);
                            // Culling checks horizontally against the graph edges and vertically
                            // against 0 and RZ. A culled label is neither drawn nor queued.
                            bool offScreen = labelBounds.Right < left || right < labelBounds.Left || labelBounds.Bottom < 0f || RZ < labelBounds.Top;
                            if (!offScreen)
                            {
                                // A deferred label adds its series, bounds, saved clip and flag
                                // here, and its texts list is added below. The five lists grow
                                // together and stay index-aligned for the final loop.
                                if (deferLabel)
                                {
                                    labelSeries.Add(series);
                                    labelRects.Add(labelBounds);
                                    labelClips.Add(emptyDrawingRegion);
                                    labelClipFlags.Add(clipToSegment);
                                }
                                else
                                {
                                    // An immediate label's background is clipped to its bounds, or
                                    // to their overlap with the segment band for segment-limited
                                    // layouts. OMC then draws its fill and border at the label
                                    // angle, with the fill flag set only for inside labels.
                                    if (!(series.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)))
                                    {
                                        m_rd.SG(labelBounds);
                                    }
                                    else
                                    {
                                        RectangleF clippedRect = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
                                        clippedRect.Intersect(labelBounds);
                                        m_rd.SG(clippedRect);
                                    }
                                    OMC(labelBounds, new PointFloat(0.5f, 0.5f), series.m_labelStyle.m_fill, !series.m_labelStyle.m_bOutside, m_viewXY.DFB, series.m_labelStyle.m_dAngle, series.m_labelStyle.m_border.m_style, series.m_labelStyle.m_border.m_fWidth, series.m_labelStyle.m_border.m_color1, series.m_labelStyle.m_border.m_color2, false);
                                }
                                // Shadow text items from VRB are added before the main text, so
                                // the main text is last in the list.
                                if (series.m_labelStyle.m_shadow != null)
                                {
                                    texts.AddRange(series.m_labelStyle.m_shadow.VRB(text));
                                }
                                texts.Add(text);
                                if (deferLabel)
                                {
                                    labelTexts.Add(texts);
                                }
                                else
                                {
                                    // Immediate text is clipped with SG(Rectangle.Empty) when
                                    // outside and to graphRect when inside, or to the segment band
                                    // within the graph for segment-limited layouts. QJ then draws
                                    // the list.
                                    if (!(series.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented)))
                                    {
                                        if (series.m_labelStyle.m_bOutside)
                                        {
                                            m_rd.SG(Rectangle.Empty);
                                        }
                                        else
                                        {
                                            m_rd.SG(graphRect);
                                        }
                                    }
                                    else
                                    {
                                        RectangleF clippedRect = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
                                        clippedRect.Intersect(graphRect);
                                        m_rd.SG(clippedRect);
                                    }
                                    m_rd.QJ(texts);
                                }
                            }
                            if (clipToSegment)
                            {
                                m_rd.SG(emptyDrawingRegion);
                            }
                        }
                    }
                    // The clip captured before this series' bars is put back whether or not any
                    // label was drawn.
                    m_rd.SG(savedClip);
                }
                // Final loop: queued labels are drawn after all series of this Y axis, in the
                // order they were queued.
                if (0 < labelSeries.Count)
                {
                    int deferredCount = labelSeries.Count;
                    for (int labelIndex = 0; labelIndex < deferredCount; labelIndex++)
                    {
                        BarSeries ser = labelSeries[labelIndex];
                        RectangleF destinationRectangle = labelRects[labelIndex];
                        List<HH> aHHsXYZ = labelTexts[labelIndex];
                        bool restoreClip = labelClipFlags[labelIndex];
                        RectangleF emptyDrawingRegion2 = labelClips[labelIndex];
                        XI labelMask = null;
                        // Each queued label rebuilds its series' HLC mask and clears the stencil,
                        // then calls UG(KW) and VG. Unlike the immediate path, OMC here is told
                        // whether the mask is active.
                        bool useLabelMask = ser.UE != null;
                        if (useLabelMask)
                        {
                            labelMask = HLC(ser, xAxis.m_dMinimum, xAxis.m_dMaximum, segmentTop, segmentHeight);
                            m_rd.TD.Clear(ClearFlags.Stencil, DBB, 1f, 0);
                            m_rd.UG(KW);
                            m_rd.VG(labelMask);
                        }
                        // The background clip follows the same segment rule as immediate labels.
                        // The text clip below is graphRect or the segment band, whatever the value
                        // of m_bOutside.
                        if (ser.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
                        {
                            RectangleF segmentLabelRect = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
                            segmentLabelRect.Intersect(destinationRectangle);
                            m_rd.SG(segmentLabelRect);
                        }
                        else
                        {
                            m_rd.SG(destinationRectangle);
                        }
                        OMC(destinationRectangle, new PointFloat(0.5f, 0.5f), ser.m_labelStyle.m_fill, !ser.m_labelStyle.m_bOutside, m_viewXY.DFB, ser.m_labelStyle.m_dAngle, ser.m_labelStyle.m_border.m_style, ser.m_labelStyle.m_border.m_fWidth, ser.m_labelStyle.m_border.m_color1, ser.m_labelStyle.m_border.m_color2, useLabelMask);
                        if (ser.m_bLimitYToStackSegment && (yAxesLayout == YAxesLayout.Stacked || yAxesLayout == YAxesLayout.Segmented))
                        {
                            RectangleF segmentGraphRect = new RectangleF(graphRect.Left, segmentTop, graphRect.Width, segmentHeight);
                            segmentGraphRect.Intersect(graphRect);
                            m_rd.SG(segmentGraphRect);
                        }
                        else
                        {
                            m_rd.SG(graphRect);
                        }
                        m_rd.QJ(aHHsXYZ);
                        // For segment-anchored labels, SG is called again with the clip captured
                        // when the label was queued.
                        if (restoreClip)
                        {
                            m_rd.SG(emptyDrawingRegion2);
                        }
                        if (useLabelMask)
                        {
                            m_rd.WG();
                        }
                    }
                }
            }
        }
    }
}
