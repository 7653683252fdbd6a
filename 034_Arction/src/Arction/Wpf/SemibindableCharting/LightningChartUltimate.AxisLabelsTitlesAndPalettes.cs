/*
 * Renders parts of an XY chart: axis range gaps drawn as a fill or as diagonal hatching, label
 * measurement that picks an interlace step for a horizontal axis, placement of horizontal and
 * vertical axis titles into batched text draw lists, and upload of value-range palette steps to
 * the current shader effect. Both title methods compute a pixel position from the alignment
 * settings and, when title.LB is set, let GID replace it. They then convert the final position
 * back into axis values stored in title.KB, which GID reads on later calls. The palette methods
 * set every per-step value and then the step count before a single commit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;

using Arction.RenderingDefinitions;
using Arction.RenderingDefinitions.ImageSources;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using Arction.DirectX;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using System.Windows.Documents;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.Titles;
using Arction.Wpf.SemibindableCharting.Positions;

using Arction.RenderingEngine;

using Arction.Wpf.SemibindableCharting.Colors;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;

using SharpDX;
using System.Collections.Concurrent;

namespace Arction.Wpf.SemibindableCharting
{
    public sealed partial class LightningChartUltimate
    {
        /// <summary>
        /// Renders the axis range gap.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <param name="previousRange">The previous range.</param>
        /// <param name="scaleBreak">The scale break.</param>
        private void CID(Arction.Wpf.SemibindableCharting.Axes.AxisX axis, global::A.FI previousRange, ScaleBreak scaleBreak)
        {
            // viewTop and viewBottom bound the hatching lines and the clip used for them later.
            float viewTop = this.m_viewXY.ADC.Y;
            float viewBottom = this.m_viewXY.ADC.Bottom;
            float gapStart = 0f;
            float gapEnd = 0f;
            float gapWidth = scaleBreak.m_fGap;
            // The current clip is saved here so the last line can restore it after both temporary
            // clips below.
            RectangleF clipRect = this.m_rd.GetClipRect();
            // Temporary clip at x = NS, y = 0, with width MS - NS - PS - 2 and height LS; the fill
            // also draws against it.
            System.Drawing.Rectangle clipRect2 = new System.Drawing.Rectangle(NS, 0, MS - NS - PS - 2, LS);
            m_rd.SetClipRect((RectangleF)clipRect2);
            // Without a previous range, the gap runs from a view edge to the value DRC returns for
            // the break end; otherwise it sits directly next to the previous range rectangle J and
            // keeps the width m_fGap.
            if (global::A.FI.M(previousRange, null))
            {
                if (axis.m_bReversed)
                {
                    // Reversed example: ADC.Right 500 and DRC 420 give gapEnd 499, gapWidth 79 and
                    // gapStart 420.
                    gapEnd = (float)(this.m_viewXY.ADC.Right - 1);
                    gapWidth = gapEnd - axis.DRC(scaleBreak.m_dEnd, false);
                    gapStart = gapEnd - gapWidth;
                }
                else
                {
                    // Example: ADC.X 50 and DRC 130 give gapWidth 80 and gapEnd 130.
                    gapStart = this.m_viewXY.ADC.X;
                    gapWidth = axis.DRC(scaleBreak.m_dEnd, false) - gapStart;
                    gapEnd = gapStart + gapWidth;
                }
            }
            else if (axis.m_bReversed)
            {
                // Reversed: the gap ends at the previous range's left edge and extends m_fGap
                // pixels to the left of it.
                gapStart = previousRange.J.Left - gapWidth;
                gapEnd = previousRange.J.Left;
            }
            else
            {
                gapStart = previousRange.J.Right;
                // The width shrinks by one pixel. For example, J.Right 200 and m_fGap 10 give
                // gapStart 200 and gapEnd 209.
                gapWidth -= 1f;
                gapEnd = gapStart + gapWidth;
            }
            // Fill draws one rectangle through HHD, clipped to clipRect2.
            if (scaleBreak.m_style == AxisRangeGapStyle.Fill)
            {
                RectangleF rectangleF = default(RectangleF);
                rectangleF.X = gapStart;
                rectangleF.Width = gapWidth;
                rectangleF.Y = (float)m_viewXY.ADC.Y;
                // Leave space for bottom line.
                rectangleF.Height = (float)m_viewXY.ADC.Height - 1;
                // A zero or negative width, possible when the break end lies before the view edge,
                // draws nothing.
                if (rectangleF.Width > 0f)
                {
                    this.HHD(rectangleF, scaleBreak.m_fill, true, (RectangleF)clipRect2);
                }
            }
            else if (scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineUp || scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineDown)
            {
                // Hatching is built from point pairs, each pair forming one segment from gapStart
                // to gapEnd that moves by gapWidth vertically. Starting m_fGap above viewTop lets
                // the first lines reach the top corner of the gap.
                float lineSpacing = scaleBreak.m_fDiagonalLineSpacing;
                float lineY = viewTop - scaleBreak.m_fGap;
                // Segment count is truncated to an integer. For example, viewTop 0, m_fGap 10,
                // viewBottom 300 and spacing 20 give (310 / 20 + 1) = 16.5, so 16 segments and 32
                // points.
                PointFloat[] points = new PointFloat[(int)((viewBottom - lineY) / lineSpacing + 1f) * 2];
                if (scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineUp)
                {
                    // Upward lines end gapWidth above their start, so the start is shifted down by
                    // gapWidth to keep the same vertical coverage.
                    lineY += gapWidth;
                }
                // Each pass writes one segment into slots i*2 and i*2+1 and then steps down by the
                // line spacing.
                for (int i = 0; i < points.Length / 2; i++)
                {
                    points[i * 2].X = gapStart;
                    points[i * 2].Y = lineY;
                    points[i * 2 + 1].X = gapEnd;
                    if (scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineDown)
                    {
                        points[i * 2 + 1].Y = lineY + gapWidth;
                    }
                    else
                    {
                        points[i * 2 + 1].Y = lineY - gapWidth;
                    }
                    lineY += lineSpacing;
                }
                // The segments are turned into draw data using the break's line style width,
                // pattern, pattern scale and anti-aliasing.
                object drawd = m_rd.MakeLineDrawData(points,
                    true,
                    scaleBreak.m_lineStyle.m_fWidth,
                    scaleBreak.m_lineStyle.m_enumPattern,
                    scaleBreak.m_lineStyle.m_iPatternScale,
                    scaleBreak.m_lineStyle.m_enumAntiAliasing,
                    scaleBreak.m_lineStyle.JBB, scaleBreak.m_lineStyle.KBB, false, false);
                // Limit the range gap drawing inside view rectangle.
                if (this.m_viewXY.ADC.Right < gapEnd)
                {
                    // Clamping only narrows the clip; the segments themselves keep their unclamped
                    // end points.
                    gapEnd = (float)this.m_viewXY.ADC.Right;
                }
                if (gapStart < this.m_viewXY.ADC.Left)
                {
                    gapStart = (float)this.m_viewXY.ADC.Left;
                }
                // If clamping leaves an empty span, nothing is drawn. Otherwise the clip is
                // narrowed to the gap span inside the view, and the clip saved just before is
                // restored after the draw.
                if (gapStart < gapEnd)
                {
                    RectangleF clipRect3 = this.m_rd.GetClipRect();
                    this.m_rd.SetClipRect(new RectangleF(gapStart, viewTop, gapEnd - gapStart, viewBottom - viewTop - 1f));
                    this.m_rd.DrawWithDrawData(drawd);
                    this.m_rd.SetClipRect(clipRect3);
                }
                // The draw data is disposed and its reference nulled whether or not it was drawn.
                Arction.RenderingEngine.DrawData.DisposeAndNull(ref drawd);
            }
            else if (scaleBreak.m_style != AxisRangeGapStyle.Split)
            {
                // Split draws nothing. Any other style reports an informational
                // InvalidPropertySetting message through IIC, with the style formatted into the
                // text.
                this.IIC(MessageSeverity.Information, MessageType.InvalidPropertySetting, this, string.Format(global::A.FN.C(35439), scaleBreak.m_style), "", false, null);
            }
            // Restores the clip saved at the start, undoing clipRect2.
            this.m_rd.SetClipRect(clipRect);
        }


        /// <summary>
        /// Measures the labels of the bounds and all major ticks and computes the label interlace step.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <param name="minimum">Low value of bounds.</param>
        /// <param name="maximum">High value of bounds</param>
        /// <param name="translation">Translated value.</param>
        /// <param name="format">Format string.</param>
        /// <param name="majorTicks">Values of major ticks.</param>
        /// <param name="tickCount">Count of major ticks.</param>
        /// <param name="font">Font.</param>
        /// <param name="measure">Function.</param>
        /// <param name="maxTextLength">Length of text in characters.</param>
        /// <param name="maxTextWidth">Length of text in pixels.</param>
        /// <returns></returns>
        private int DID(Arction.Wpf.SemibindableCharting.Axes.AxisX axis, double minimum, double maximum, string translation, string format, double[] majorTicks, int tickCount, System.Drawing.Font font, GD measure,
            ref int maxTextLength, ref int maxTextWidth)
        {
            // An interlace of 1 means every label is shown; larger values skip labels.
            int interlace = 1;
            // The maximum's label sets maxTextLength and maxTextWidth outright, overwriting the
            // incoming ref values; the minimum and tick labels only raise them. If this label is
            // empty, the incoming values act as the baseline.
            string text = axis.FormatAxisValue(maximum, format, translation);
            bool anyLabel = false;
            bool autoInterlace = true;
            // Each label width is the ceiling of PK.H applied to the measured size, the label
            // angle and this unit vector, giving whole pixels.
            SharpDX.Mathematics.Vector2 unitvec = new SharpDX.Mathematics.Vector2(1, 0);

            // Compute the maximum length of tick labels
            // from minimum and maximum vals.
            if (!string.IsNullOrEmpty(text))
            {
                maxTextLength = text.Length;
                maxTextWidth = (int)(System.Math.Ceiling(global::A.PK.H(measure(text, font), axis.m_dLabelsAngle, unitvec)));
                anyLabel = true;
            }
            text = axis.FormatAxisValue(minimum, format, translation);
            if (!string.IsNullOrEmpty(text))
            {
                // Math.Max already keeps width at least maxTextWidth, so the following test only
                // assigns when the minimum's label is wider.
                int width = System.Math.Max(maxTextWidth, (int)System.Math.Ceiling(global::A.PK.H(measure(text, font), axis.m_dLabelsAngle, unitvec)));
                if (maxTextWidth < width)
                {
                    maxTextWidth = width;
                }
                int length;
                if (maxTextLength < (length = text.Length))
                {
                    maxTextLength = length;
                }
                anyLabel = true;
            }

            double tickValue;
            // Only the first tickCount entries of majorTicks are read, so the array must hold at
            // least that many.
            for (int i = 0; i < tickCount; i++)
            {
                tickValue = majorTicks[i];

                text = axis.FormatAxisValue(tickValue, format, translation);
                if (!string.IsNullOrEmpty(text))
                {
                    int length = text.Length;
                    if (maxTextLength < length)
                    {
                        maxTextLength = length;
                    }

                    int tickWidth = (int)(System.Math.Ceiling(global::A.PK.H(measure(text, font), axis.m_dLabelsAngle, unitvec)));
                    if (maxTextWidth < tickWidth)
                    {
                        maxTextWidth = tickWidth;
                    }
                    anyLabel = true;
                }
            }

            // autoInterlace is never changed, so this branch runs whenever at least one label was
            // non-empty.
            if (autoInterlace)
            {
                if (anyLabel)
                {
                    // The space for labels is KS minus QZ and SZ.
                    int availableWidth = this.KS - this.QZ - this.SZ;
                    // Example: available 598 and maxTextWidth 60 give 600 / 60 = 10 labels. With
                    // 25 ticks the interlace is 25 / 10 + 1 = 3; with 20 ticks it is also 3; with
                    // 10 or fewer ticks it stays 1.
                    int labelsFitting = (availableWidth + 2) / maxTextWidth;
                    if (labelsFitting < 1)
                    {
                        labelsFitting = 1;
                    }
                    if (labelsFitting < tickCount)
                    {
                        interlace = tickCount / labelsFitting + 1;
                    }
                }
            }
            return interlace;
        }

        /// <summary>
        /// Draws the title of a horizontal axis.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <param name="title">The title.</param>
        /// <param name="axisPosition">The vertical y-axel value.</param>
        /// <param name="drawItems">The list where the draw items are added.</param>
        private BatchTextDrawItem EID(Arction.Wpf.SemibindableCharting.Axes.AxisX axis, Arction.Wpf.SemibindableCharting.Titles.AxisXTitle title, float axisPosition, ref List<BatchTextDrawItem> drawItems, bool m_bIgnoreRotation = false)
        {
            // Bottom places the title distance + 1 pixels below axisPosition with Far alignment,
            // Center puts it on the axis, and any other value places it above with Near. The outer
            // border width is added only when m_bIgnoreRotation is set.
            float titleY;
            Alignment alignment;
            if (title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
            {
                titleY = axisPosition + (float)title.m_iDistanceFromAxis + 1;
                alignment = Alignment.Far;
                if (m_bIgnoreRotation && title.m_border != null && title.m_border.m_style == BorderType.Outer)
                {
                    titleY += title.m_border.m_fWidth;
                }
            }
            else if (title.m_enumVertAlign == XAxisTitleAlignmentVertical.Center)
            {
                titleY = axisPosition;
                alignment = Alignment.Center;
            }
            else
            {
                titleY = axisPosition - (float)title.m_iDistanceFromAxis - 1;
                alignment = Alignment.Near;
                if (m_bIgnoreRotation && title.m_border != null && title.m_border.m_style == BorderType.Outer)
                {
                    titleY -= title.m_border.m_fWidth;
                }
            }
            int titleX;
            Alignment alignment2;
            // Example of Center: left margin 50, KS 800 and right margin 30 give (50 + 770) / 2 =
            // 410. Values other than Left, Center and Right align to the value DRC returns for
            // m_dAlignToValue.
            if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Left)
            {
                titleX = this.m_viewXY.m_iMarginLeft + 1;
                alignment2 = Alignment.Far;
                if (m_bIgnoreRotation && title.m_border != null && title.m_border.m_style == BorderType.Outer)
                {
                    titleX += (int)title.m_border.m_fWidth;
                }
            }
            else if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Center)
            {
                titleX = (this.m_viewXY.m_iMarginLeft + this.KS - this.m_viewXY.m_iMarginRight) / 2;
                alignment2 = Alignment.Center;
            }
            else if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Right)
            {
                titleX = this.KS - m_viewXY.m_iMarginRight - 1;
                alignment2 = Alignment.Near;
                if (m_bIgnoreRotation && title.m_border != null && title.m_border.m_style == BorderType.Outer)
                {
                    titleX -= (int)title.m_border.m_fWidth;
                }
            }
            else
            {
                titleX = (int)axis.DRC(title.m_dAlignToValue, false);
                alignment2 = Alignment.Center;
            }
            // Y is rounded to a whole pixel; X is already an integer.
            PointFloat position = new PointFloat((float)titleX, (float)MathRoutines.RoundToInt(titleY));

            // When LB is set, GID replaces the position and overwrites both alignments.
            if (title.LB)
            {
                PointFloat paintPointPixelFloat = this.GID(title, ref alignment, ref alignment2);
                position.X = paintPointPixelFloat.X;
                position.Y = paintPointPixelFloat.Y;
            }

            //Convert the title position to axis values using the title's own axes,
            //or the first axes of the view when the title has none.
            double dMeasurementValueX;
            double dMeasurementValueY;
            Axes.AxisX axisXvalueConvert = title.MB;
            Axes.AxisY axisYvalueConvert = title.NB;

            if ((object)axisXvalueConvert == null)
            {
                axisXvalueConvert = (object)this.m_viewXY.m_listXAxes != null ? this.m_viewXY.m_listXAxes[0] : null;
            }

            if ((object)axisYvalueConvert == null)
            {
                axisYvalueConvert = (object)this.m_viewXY.m_listYAxes != null ? this.m_viewXY.m_listYAxes[0] : null;
            }

            // X is converted at the title's horizontal middle, position.X plus half the draw
            // width; for example, 100 with width 40 gives 120. Y is converted unchanged.
            axisXvalueConvert.FRC((int)(position.X + title.m_rectDraw.Width / 2), out dMeasurementValueX, false);
            axisYvalueConvert.FRC(position.Y, out dMeasurementValueY);

            // These axis values are what GID later maps back to pixels.
            title.KB = new PointDouble2D(dMeasurementValueX, dMeasurementValueY);

            BatchTextDrawItem batchTextDrawItem;
            // The horizontal alignment is passed before the vertical one. XDB is passed by
            // reference to the draw item.
            batchTextDrawItem = new BatchTextDrawItem(title, title, title.m_strTitleText, position, title.m_font.m_fontWinforms, title.m_color, alignment2, alignment, title.m_dAngle, ref title.XDB);

            // A highlight colour from MHD replaces the title colour only while this title is
            // VUB.Item and highlighting is enabled.
            if ((object)title == this.m_viewXY.VUB.Item &&
                title.m_mouseHighlight != MouseHighlight.None)
            {
                batchTextDrawItem.m_color = MHD(title);
            }

            // Shadow items go into the list before the title item, so they precede it in draw
            // order.
            drawItems.AddRange(title.m_shadow.RAE(batchTextDrawItem));
            drawItems.Add(batchTextDrawItem);
            return batchTextDrawItem;
        }

        /// <summary>
        /// Draws the title of a vertical axis.
        /// </summary>
        /// <param name="axis">The axis.</param>
        /// <param name="title">The title.</param>
        /// <param name="axisX">The horizontal x-axel value.</param>
        /// <param name="axisTop">Where the vertical y-axel starts.</param>
        /// <param name="axisBottom">Where the vertical y-axel stops.</param>
        /// <param name="backItems">The previously drawn back items.</param>
        /// <param name="frontItems">The previously drawn front items.</param>
        private BatchTextDrawItem FID(
            Arction.Wpf.SemibindableCharting.Axes.AxisY axis,
            Arction.Wpf.SemibindableCharting.Titles.AxisYTitle title, int axisX,
            float axisTop, float axisBottom, ref List<BatchTextDrawItem> backItems,
            ref List<BatchTextDrawItem> frontItems)
        {
            // Example: axisTop 40 and axisBottom 440 give a Center title at y = 240. Values other
            // than Top, Center and Bottom use the value DRC returns for m_dAlignToValue.
            float titleY;
            Alignment alignment;
            if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Top)
            {
                titleY = axisTop;
                alignment = Alignment.Far;
            }
            else if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Center)
            {
                titleY = (axisTop + axisBottom) / 2f;
                alignment = Alignment.Center;
            }
            else if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Bottom)
            {
                titleY = axisBottom;
                alignment = Alignment.Near;
            }
            else
            {
                titleY = axis.DRC(title.m_dAlignToValue);
                alignment = Alignment.Center;
            }
            int titleX;
            Alignment alignment2;
            // Left subtracts m_iDistanceFromAxis with Near alignment and Right adds it with Far.
            // Unlike the horizontal axis title, there is no extra pixel and no border adjustment.
            if (title.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Left)
            {
                titleX = axisX - title.m_iDistanceFromAxis;
                alignment2 = Alignment.Near;
            }
            else if (title.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Center)
            {
                titleX = axisX;
                alignment2 = Alignment.Center;
            }
            else
            {
                titleX = axisX + title.m_iDistanceFromAxis;
                alignment2 = Alignment.Far;
            }
            PointFloat position = new PointFloat((float)titleX, (float)MathRoutines.RoundToInt(titleY));

            if (title.LB)
            {
                PointFloat paintPointPixelFloat = this.GID(title, ref alignment, ref alignment2);
                position.X = paintPointPixelFloat.X;
                position.Y = paintPointPixelFloat.Y;
            }

            //Convert the title position to axis values using the title's own axes,
            //or the first axes of the view when the title has none.
            double dMeasurementValueX;
            double dMeasurementValueY;
            Axes.AxisX axisXvalueConvert = title.MB;
            // The Y conversion uses the axis passed in, not title.NB.
            Axes.AxisY axisYvalueConvert = axis;

            if ((object)axisXvalueConvert == null)
            {
                axisXvalueConvert = (object)this.m_viewXY.m_listXAxes != null ? this.m_viewXY.m_listXAxes[0] : null;
            }

            if ((object)axisYvalueConvert == null)
            {
                axisYvalueConvert = (object)this.m_viewXY.m_listYAxes != null ? this.m_viewXY.m_listYAxes[0] : null;
            }

            // Unlike the horizontal title, X is converted at position.X without adding half the
            // draw width.
            axisXvalueConvert.FRC((int)position.X, out dMeasurementValueX, false);
            axisYvalueConvert.FRC(position.Y, out dMeasurementValueY);

            title.KB = new PointDouble2D(dMeasurementValueX, dMeasurementValueY);

            // LSE is called when the WinForms font is missing, before the draw item reads
            // m_fontWinforms.
            if (title.m_font.m_fontWinforms == null)
            {
                title.m_font.LSE();
            }

            // The owner passed here is the axis, whereas the horizontal title passes itself.
            BatchTextDrawItem batchTextDrawItem = new BatchTextDrawItem(axis, title, title.m_strTitleText, position, title.m_font.m_fontWinforms, title.m_color, alignment2, alignment, title.m_dAngle, ref title.XDB);
            // The same item goes into frontItems and, after its shadow items, into backItems.
            frontItems.Add(batchTextDrawItem);
            backItems.AddRange(title.m_shadow.RAE(batchTextDrawItem));
            backItems.Add(batchTextDrawItem);
            return batchTextDrawItem;
        }


        /// <summary>
        /// Returns the paint point for a positioned title and forces vertical alignment to Center.
        /// Horizontal alignment becomes Center when the title is rotated and Far otherwise. WM and
        /// XM offsets are added in every case.
        /// </summary>
        private PointFloat GID(BorderedFilledTitle title, ref Alignment verticalAlignment, ref Alignment horizontalAlignment)
        {
            verticalAlignment = Alignment.Center;

            // This default point, Q + U and T + V, is kept when ChartTools.JB returns true for
            // KB.X.
            PointFloat p = new PointFloat((float)(title.Q + title.U), (float)(title.T + title.V));

            if (ChartTools.JB(title.KB.X) == false)
            {
                Axes.AxisX aX = title.MB;
                Axes.AxisY aY = title.NB;

                bool bSeries = false;

                float translatedX = (float)(title.Q + title.U);
                float translatedY = (float)(title.T + title.V);

                // When F is an XY series, that series' axes replace the title's axes, and bSeries
                // makes X follow the series X axis.
                if ((object)title.F is SeriesBaseXY)
                {
                    SeriesBaseXY seriesBase = (object)title.F as SeriesBaseXY;
                    aX = seriesBase.MB;
                    aY = seriesBase.NB;
                    bSeries = true;
                }

                if ((object)aY != null)
                {
                    // Y is recomputed from the stored KB.Y only when a Y axis exists; otherwise T
                    // + V is kept.
                    translatedY = aY.DRC(title.KB.Y);
                }

                // Example: translatedY 300, JS 600 and bottom margin 50 give EB = 300 / 550 ≈
                // 0.545.
                title.EB = (translatedY / (float)(JS - m_viewXY.m_iMarginBottom));

                if ((object)aX == null && this.m_viewXY.m_listXAxes != null && this.m_viewXY.m_listXAxes.Count > 0)
                {
                    aX = this.m_viewXY.m_listXAxes[0];
                }

                // BB and CB are reset on each call, and at most one of them is set below.
                title.BB = false;
                title.CB = false;

                if (translatedX < m_viewXY.m_iMarginLeft)
                {
                    // Example: translatedX 25 and left margin 50 give AB 0.5. p.X becomes 25 minus
                    // half the width, the same as translatedX minus half the width.
                    title.AB = (float)(translatedX / (float)m_viewXY.m_iMarginLeft);
                    title.BB = true;

                    p = new PointFloat(title.AB * m_viewXY.m_iMarginLeft - title.XDB.Width / 2f, translatedY);
                }
                else if (KS - m_viewXY.m_iMarginRight < translatedX)
                {
                    // Example: KS 800, right margin 40 and translatedX 780 give an offset of 20
                    // and AB 0.5. p.X becomes 760 + 20 minus half the width.
                    float fHorizOffset = (float)(translatedX - KS + m_viewXY.m_iMarginRight);
                    title.AB = (float)(fHorizOffset / m_viewXY.m_iMarginRight);
                    title.CB = true;

                    p = new PointFloat(KS - m_viewXY.m_iMarginRight + title.AB * m_viewXY.m_iMarginRight - title.XDB.Width / 2f, translatedY);
                }
                else if (bSeries == true)
                {
                    // Series titles inside the margins take X from the value DRC returns for KB.X
                    // on the series X axis, not from Q + U.
                    p = new PointFloat(aX.DRC(title.KB.X, false) - title.XDB.Width / 2f, translatedY);
                }
                else
                {
                    p = new PointFloat((float)(translatedX - title.XDB.Width / 2f), translatedY);
                }
            }

            if (title.m_dAngle % 360 != 0)
            {
                // For rotated titles, half the width is added back, cancelling the earlier
                // subtraction to suit Center alignment.
                p.X += (float)(title.XDB.Width / 2f);
                horizontalAlignment = Alignment.Center;
            }
            else
            {
                horizontalAlignment = Alignment.Far;
            }

            p.X += title.WM;
            p.Y += title.XM;

            return p;
        }

        /// <summary>
        /// Update the shader constant value of the palette instance and upload all of the constant to the shader
        /// </summary>
        private void HID(Arction.Wpf.SemibindableCharting.Colors.ValueRangePalette palette, bool halfTransparent)
        {
            // After the loop, stepCount equals KTB.Count.
            int stepCount = 0;

            // IBE runs first whenever KTB's count differs from m_listSteps' count, treating a null
            // list as 0.
            if (palette.KTB.Count != (palette.m_listSteps != null ? palette.m_listSteps.Count : 0))
            {
                palette.IBE();
            }

            for (int i = palette.KTB.Count, j = 0; j < i; j++)
            {
                // For each step j, two effect parameters whose names are built from string pieces
                // and the index receive the step's maximum value as a float and its colour.
                m_rd.CurrentEffectSetValue(global::A.FN.C(32855) + j.ToString() + global::A.FN.C(9867), (float)palette.KTB[j].m_dMaxValue);
                System.Drawing.Color color = palette.KTB[j].m_color;
                if (halfTransparent)
                {
                    // Alpha is halved with integer division, so 255 becomes 127; RGB stays
                    // unchanged.
                    color = System.Drawing.Color.FromArgb(color.A / 2, (int)color.R, (int)color.G, (int)color.B);
                }
                m_rd.CurrentEffectSetValue(global::A.FN.C(32912) + j.ToString() + global::A.FN.C(9867), new SharpDX.Mathematics.Color4(color));
                stepCount++;
            }
            // The step count is set after all steps, and the commit comes last so every value is
            // uploaded together.
            this.m_rd.CurrentEffectSetValue(global::A.FN.C(32963), stepCount);
            this.m_rd.CurrentEffectCommitChanges();
        }

        /// <summary>
        /// Update the shader constant value of the series palette and upload all of the constant to the shader
        /// </summary>
        private void IID(Arction.Wpf.SemibindableCharting.SeriesXY.IntensitySeriesBase series)
        {
            int stepCount = 0;
            bool palettedWireframe = false;
            // Only WireframePalettedByValue uploads anything; any other wireframe type sets and
            // commits nothing.
            if (series.m_wireframeType == SurfaceWireframeType.WireframePalettedByValue)
            {
                palettedWireframe = true;
            }
            if (palettedWireframe)
            {
                // Unlike HID, this does not resync KTB through IBE and never halves alpha.
                for (int i = series.m_palette.KTB.Count, j = 0; j < i; j++)
                {
                    m_rd.CurrentEffectSetValue(global::A.FN.C(32855) + j.ToString() + global::A.FN.C(9867), (float)series.m_palette.KTB[j].m_dMaxValue);
                    m_rd.CurrentEffectSetValue(global::A.FN.C(32912) + j.ToString() + global::A.FN.C(9867), new SharpDX.Mathematics.Color4(series.m_palette.KTB[j].m_color));
                    stepCount++;
                }
                this.m_rd.CurrentEffectSetValue(global::A.FN.C(32963), stepCount);
                this.m_rd.CurrentEffectCommitChanges();
            }
        }
    }
}
