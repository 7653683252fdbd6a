/*
 * Renders the XY view's axis scale-break gaps, estimates how often X-axis labels can be drawn,
 * positions X and Y axis title text, and loads value-range palette steps into the current
 * rendering effect. Break drawing narrows the renderer clip rectangle and restores it before
 * returning. The title builders feed moved titles through dmwww, write each title's pixel position
 * back into data coordinates, and append shadow and text draw items to caller-owned lists. The
 * palette routines write one pair of effect constants per step, then the step count, then commit.
 */
using AxisMouseHighlightStyle = Arction.Wpf.Charting.MouseOverHighlight;
using System;
using System.Collections.Generic;
using System.Linq;
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Axes;
using System.Windows;
using System.Windows.Controls;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChart : ContentControl, IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
    {
        /// <summary>
        /// Draws the gap of one X-axis scale break over the full plot height. With no segment, the
        /// gap runs from the plot's left edge (or right edge minus 1 when reversed) to the pixel
        /// axis.cuike gives for the break end. With a segment, the gap starts at the segment's
        /// jrdul edge and is m_dGap wide.
        /// </summary>
        void dmwws(AxisX axis, fxplx segment, ScaleBreak scaleBreak)
        {
            float top = m_viewXY.cjkro.Y;
            float bottom = m_viewXY.cjkro.Bottom;
            float left = 0;
            float right = 0;
            // Used as-is only when a segment is given; the null-segment branches overwrite it with
            // a width measured from the plot edge.
            float gapWidth = (float)scaleBreak.m_dGap;
            // The clip rectangle in force on entry is restored at the end, whatever style is
            // drawn.
            RectangleRD oldClipRect = m_rd.GetClipRect();
            RectangleRD cullRect = new RectangleRD(wtefu, 0, wteft - wtefu - wtefv - 2, wtefs);
            m_rd.SetClipRect(cullRect);
            if (segment == null)
            {
                if (axis.m_bReversed)
                {
                    right = m_viewXY.cjkro.Right - 1;
                    gapWidth = (float)(right - axis.cuike(scaleBreak.m_dEnd, false));
                    left = right - gapWidth;
                }
                else
                {
                    left = m_viewXY.cjkro.X;
                    gapWidth = (float)(axis.cuike(scaleBreak.m_dEnd, false) - left);
                    right = left + gapWidth;
                }
            }
            else
            {
                if (axis.m_bReversed)
                {
                    left = segment.jrdul.Left - gapWidth;
                    right = segment.jrdul.Left;
                }
                else
                {
                    left = segment.jrdul.Right;
                    // A non-reversed gap after a segment is one pixel narrower than m_dGap, e.g.
                    // m_dGap 10 and jrdul.Right 200 give left 200, width 9, right 209.
                    gapWidth -= 1;
                    right = left + gapWidth;
                }
            }

            if (scaleBreak.m_style == AxisRangeGapStyle.Fill)
            {
                RectangleRD fillRect = new RectangleRD();
                fillRect.X = left;
                fillRect.Width = gapWidth;
                fillRect.Y = m_viewXY.cjkro.Y;
                fillRect.Height = m_viewXY.cjkro.Height - 1;
                // A break ending at or before the plot's left edge gives a width of zero or less,
                // and then nothing is filled.
                if (0 < fillRect.Width)
                {
                    dmwvw(fillRect, scaleBreak.m_fill, true, cullRect);
                }
            }
            else if (scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineDown || scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineUp)
            {
                float spacing = (float)scaleBreak.m_dDiagonalLineSpacing;
                // Lines start m_dGap above the plot top so the slanted hatch also covers the top
                // corner of the gap.
                float y = (float)(top - scaleBreak.m_dGap);
                // Two points per line, one line per spacing step down to bottom: top 0, m_dGap 10,
                // bottom 100, spacing 5 gives y = -10 and (int)(110 / 5 + 1) = 23 lines, 46
                // points.
                Arction.RenderingDefinitions.PointFloat[] points = new Arction.RenderingDefinitions.PointFloat[(int)((bottom - y) / spacing + 1) * 2];
                if (scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineUp)
                {
                    // For upward lines the start point is moved down by the gap width, so the end
                    // point, gapWidth higher, lands where a downward line would begin.
                    y += gapWidth;
                }

                for (int i = 0; i < points.Length / 2; i++)
                {
                    points[i * 2].X = left;
                    points[i * 2].Y = y;
                    points[i * 2 + 1].X = right;
                    if (scaleBreak.m_style == AxisRangeGapStyle.DiagonalLineDown)
                    {
                        points[i * 2 + 1].Y = y + gapWidth;
                    }
                    else
                    {
                        points[i * 2 + 1].Y = y - gapWidth;
                    }
                    y += spacing;
                }

                DrawData drawData = m_rd.MakeLineDrawData(points, true, (float)scaleBreak.m_lineStyle.m_dWidth, scaleBreak.m_lineStyle.m_enumPattern, scaleBreak.m_lineStyle.m_iPatternScale, scaleBreak.m_lineStyle.m_enumAntiAliasing, scaleBreak.m_lineStyle.cjkkv, scaleBreak.m_lineStyle.cjkkw, false, false);
                // Lines may extend past the plot; the left and right bounds are clamped to the
                // plot area so the clip below trims the hatch to the visible part of the gap.
                if (m_viewXY.cjkro.Right < right) { right = m_viewXY.cjkro.Right; }
                if (left < m_viewXY.cjkro.Left) { left = m_viewXY.cjkro.Left; }
                // A gap wholly outside the plot leaves left at or past right, and then the lines
                // are built but not drawn.
                if (left < right)
                {
                    // The gap clip is nested inside the cull clip and undone right after drawing,
                    // before the draw data is disposed.
                    RectangleRD previousClipRect = m_rd.GetClipRect();
                    m_rd.SetClipRect(new RectangleRD(left, top, right - left, bottom - top - 1));
                    m_rd.DrawWithDrawData(drawData);
                    m_rd.SetClipRect(previousClipRect);
                }
                DrawData.DisposeAndNull(ref drawData);
            }
            else if (scaleBreak.m_style != AxisRangeGapStyle.None)
            {
                // Any style other than None, Fill or the two diagonal styles is only reported as
                // an information message and draws nothing.
                dmwob(MessageSeverity.Information, MessageType.InvalidPropertySetting, this, string.Format(fxpqt.yfrbm(4369), scaleBreak.m_style), "", false, null);
            }
            m_rd.SetClipRect(oldClipRect);
        }
        /// <summary>
        /// Returns the label step for an X axis: 1 draws every value, n draws every n-th. The
        /// widest and longest labels over the maximum, the minimum and the first valueCount values
        /// are left in maxWidth and maxLength. Each width is the label's measured size run through
        /// fxpmi.nrfwk with the label angle and a horizontal direction.
        /// </summary>
        int dmwwt(AxisX axis, double minimum, double maximum, string customFormat, int format, double[] values, int valueCount, SharedFont font, mvkdn measureText, ref int maxLength, ref int maxWidth)
        {
            int step = 1;
            double value;
            // A non-empty maximum label overwrites whatever maxLength and maxWidth held on entry;
            // the later labels can only raise them.
            string label = axis.FormatAxisValue(maximum, format, customFormat, true);
            Boolean anyLabel = false;
            Boolean enabled = true;
            SharpDX.Vector2 direction = new SharpDX.Vector2(1, 0);

            if (!string.IsNullOrEmpty(label))
            {
                maxLength = label.Length;
                maxWidth = (int)Math.Ceiling(fxpmi.nrfwk(measureText.Invoke(label, font), axis.m_dLabelsAngle, direction));
                anyLabel = true;
            }

            label = axis.FormatAxisValue(minimum, format, customFormat, true);
            if (!string.IsNullOrEmpty(label))
            {
                int width = Math.Max(maxWidth, (int)Math.Ceiling(fxpmi.nrfwk(measureText.Invoke(label, font), axis.m_dLabelsAngle, direction)));
                if (maxWidth < width) { maxWidth = width; }
                int length = label.Length;
                if (maxLength < length) { maxLength = length; }
                anyLabel = true;
            }

            for (int i = 0; i < valueCount; i++)
            {
                value = values[i];
                label = axis.FormatAxisValue(value, format, customFormat, true);
                if (!string.IsNullOrEmpty(label))
                {
                    if (maxLength < label.Length) { maxLength = label.Length; }
                    int labelWidth = (int)Math.Ceiling(fxpmi.nrfwk(measureText.Invoke(label, font), axis.m_dLabelsAngle, direction));
                    if (maxWidth < labelWidth) { maxWidth = labelWidth; }
                    anyLabel = true;
                }
            }

            if (enabled & anyLabel)
            {
                // Available width over the widest label: 600 px and maxWidth 50 fit 12 labels, so
                // 30 values give step 30 / 12 + 1 = 3. With 12 or fewer values the step stays 1,
                // and a fit below 1 counts as 1.
                int labelsFit = (wtefr - wtemx - wtemz + 2) / maxWidth;
                if (labelsFit < 1) { labelsFit = 1; }
                if (labelsFit < valueCount)
                {
                    step = valueCount / labelsFit + 1;
                }
            }

            // The axis' end-point labels (m_AddEndPointLabel, which the caller hands these) are placed with the axis, range
            // and label measures of this pass.
            m_CheckMinEndPointLabel = m_CheckMaxEndPointLabel = (axis, minimum, maximum, maxLength, maxWidth);
            return step;
        }
        /// <summary>
        /// Builds the text item for an X-axis title and returns it, after adding it and any shadow
        /// items to items. Vertical placement is measured from axisPosition; horizontal placement
        /// uses the plot margins or, in the last case, the pixel axis.cuike gives for
        /// m_dAlignToValue.
        /// </summary>
        BatchTextDrawItem dmwwu(AxisX axis, AxisXTitle title, float axisPosition, ref List<BatchTextDrawItem> items, Boolean includeBorder = false)
        {
            float y;
            int x;
            Alignment vertAlign;
            if (title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
            {
                // Bottom places the text m_iDistanceFromAxis + 1 pixels below the axis, with Far
                // alignment. An outer border adds its width only when includeBorder is set.
                y = (float)(axisPosition + title.m_iDistanceFromAxis + 1);
                vertAlign = Alignment.Far;
                if (includeBorder && title.m_border!=null && title.m_border.m_style == BorderType.Outer)
                {
                    y += (float)(title.m_border.m_dWidth);
                }
            }
            else if (title.m_enumVertAlign == XAxisTitleAlignmentVertical.Center)
            {
                y = axisPosition;
                vertAlign = Alignment.Center;
            }
            else
            {
                y = (float)(axisPosition - title.m_iDistanceFromAxis - 1);
                vertAlign = Alignment.Near;
                if (includeBorder && title.m_border != null && title.m_border.m_style == BorderType.Outer)
                {
                    y -= (float)(title.m_border.m_dWidth);
                }
            }

            Alignment horizAlign;
            if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Left)
            {
                // The Left and Right cases sit one pixel inside the plot margins and take opposite
                // alignments (Far and Near).
                x = m_viewXY.m_iMarginLeft + 1;
                horizAlign = Alignment.Far;
                if (includeBorder && title.m_border != null && title.m_border.m_style == BorderType.Outer)
                {
                    x +=(int)(title.m_border.m_dWidth);
                }
            }
            else if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Center)
            {
                x = (m_viewXY.m_iMarginLeft + wtefr - m_viewXY.m_iMarginRight) / 2;
                horizAlign = Alignment.Center;
            }
            else if (title.m_enumHorizAlign == XAxisTitleAlignmentHorizontal.Right)
            {
                x = wtefr - m_viewXY.m_iMarginRight - 1;
                horizAlign = Alignment.Near;
                if (includeBorder && title.m_border != null && title.m_border.m_style == BorderType.Outer)
                {
                    x -=(int)(title.m_border.m_dWidth);
                }
            }
            else
            {
                x = (int)axis.cuike(title.m_dAlignToValue, false);
                horizAlign = Alignment.Center;
            }

            PointFloat position = new PointFloat(x, MathRoutines.RoundToInt(y));

            // When cjklq is set, the computed anchor and both alignments are replaced by dmwww's
            // result.
            if (title.cjklq)
            {
                PointFloat movedPosition = dmwww(title, ref vertAlign, ref horizAlign);
                position.X = movedPosition.X;
                position.Y = movedPosition.Y;
            }

            AxisX xAxis = title.cjklr;
            AxisY yAxis = title.cjkls;

            // Without its own axes the title uses the view's first X and Y axes.
            if (xAxis == null)
            {
                xAxis = m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes[0] : null;
            }

            if (yAxis == null)
            {
                yAxis = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes[0] : null;
            }

            double xValue;
            double yValue;
            // The pixel anchor is turned back into data values and kept in cjklp. X is taken half
            // of cjkzk.Width to the right of the anchor.
            xAxis.cuikh((int)(position.X + title.cjkzq.Width / 2), out xValue, false);
            yAxis.tgprj(position.Y, out yValue);

            title.cjklp = new PointDouble2D(xValue, yValue);

            BatchTextDrawItem item = new BatchTextDrawItem(title, title, title.m_strTitleText, position, title.cjkkm, title.cjkkl, horizAlign, vertAlign, title.m_dAngle, ref title.cjkzk);
            // Only the title matching m_viewXY.cjkoz.axugp, and only when its highlight style is
            // not None, gets the color from dmwwb.
            if (title == m_viewXY.cjkoz.axugp && title.m_mouseHighlight != AxisMouseHighlightStyle.None)
            {
                item.m_color = dmwwb(title);
            }
            // Shadow items from m_shadow.gwxpa go into items ahead of the title item itself.
            items.AddRange(title.m_shadow.gwxpa(item));
            items.Add(item);
            return item;
        }
        /// <summary>
        /// Builds the text item for a Y-axis title. It is placed between top and bottom or at the
        /// pixel axis.tgprq gives for m_dAlignToValue, and offset left or right of axisPosition by
        /// m_iDistanceFromAxis. Unlike the X title, the item is also added to titleItems, and its
        /// data X is read at the anchor itself, not at its center.
        /// </summary>
        BatchTextDrawItem dmwwv(AxisY axis, AxisYTitle title, int axisPosition, float top, float bottom, ref List<BatchTextDrawItem> items, ref List<BatchTextDrawItem> titleItems)
        {
            float y;
            int x;
            Alignment vertAlign;
            if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Top)
            {
                y = top;
                vertAlign = Alignment.Far;
            }
            else if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Center)
            {
                y = (top + bottom) / 2;
                vertAlign = Alignment.Center;
            }
            else if (title.m_enumVertAlign == YAxisTitleAlignmentVertical.Bottom)
            {
                y = bottom;
                vertAlign = Alignment.Near;
            }
            else
            {
                y = axis.tgprq(title.m_dAlignToValue);
                vertAlign = Alignment.Center;
            }

            Alignment horizAlign;
            if (title.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Left)
            {
                x = axisPosition - title.m_iDistanceFromAxis;
                horizAlign = Alignment.Near;
            }
            else if (title.m_enumHorizAlign == YAxisTitleAlignmentHorizontal.Center)
            {
                x = axisPosition;
                horizAlign = Alignment.Center;
            }
            else 
            {
                x = axisPosition + title.m_iDistanceFromAxis;
                horizAlign = Alignment.Far;
            }

            PointFloat position = new PointFloat(x, MathRoutines.RoundToInt(y));

            if (title.cjklq)
            {
                PointFloat movedPosition = dmwww(title, ref vertAlign, ref horizAlign);
                position.X = movedPosition.X;
                position.Y = movedPosition.Y;
            }

            AxisX xAxis = title.cjklr;
            // The Y axis for the data position is always the axis being titled, not the title's
            // cjkls.
            AxisY yAxis = axis;

            if (xAxis == null)
            {
                xAxis = m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes[0] : null;
            }

            if (yAxis == null)
            {
                yAxis = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes[0] : null;
            }

            double xValue;
            double yValue;
            xAxis.cuikh((int)position.X, out xValue, false);
            yAxis.tgprj(position.Y, out yValue);

            title.cjklp = new PointDouble2D(xValue, yValue);

            BatchTextDrawItem item = new BatchTextDrawItem(axis, title, title.m_strTitleText, position, title.cjkkm, title.cjkkl, horizAlign, vertAlign, title.m_dAngle, ref title.cjkzk);
            titleItems.Add(item);
            items.AddRange(title.m_shadow.gwxpa(item));
            items.Add(item);
            return item;
        }
        /// <summary>
        /// Works out where a moved title goes and always forces vertical alignment to Center. The
        /// start is cjkle + cjklg and cjklf + cjklh. Unless ChartTools.jjqhp returns true for
        /// cjklp.X, y comes from cjklp.Y on the Y axis, and x keeps its place inside the margins.
        /// Series titles take their axes from the series, and their x comes from cjklp.X on the X
        /// axis.
        /// </summary>
        PointFloat dmwww(BorderedFilledTitle title, ref Alignment vertAlign, ref Alignment horizAlign)
        {
            vertAlign = Alignment.Center;
            PointFloat position = new PointFloat(title.cjkle + title.cjklg, title.cjklf + title.cjklh);

            if (!ChartTools.jjqhp(title.cjklp.X))
            {
                AxisX xAxis = title.cjklr;
                AxisY yAxis = title.cjkls;

                Boolean isSeriesTitle = false;
                float x = title.cjkle + title.cjklg;
                float y = title.cjklf + title.cjklh;

                if (title.cjkki is SeriesBaseXY)
                {
                    SeriesBaseXY series = title.cjkki;
                    xAxis = series.cjklr;
                    yAxis = series.cjkls;
                    isSeriesTitle = true;
                }

                if (yAxis != null)
                {
                    y = yAxis.tgprq(title.cjklp.Y);
                }
                // cjklm keeps y as a fraction of the height above the bottom margin.
                title.cjklm = y / (wtefq - m_viewXY.m_iMarginBottom);

                if (xAxis == null)
                {
                    if (m_viewXY.m_listXAxes != null && m_viewXY.m_listXAxes.Count > 0)
                    {
                        xAxis = m_viewXY.m_listXAxes[0];
                    }
                }

                title.cjklj = false;
                title.cjklk = false;
                // In the left margin, cjkli is x as a fraction of the margin, and the text is
                // centered on x.
                if (x < m_viewXY.m_iMarginLeft)
                {
                    title.cjkli = x / m_viewXY.m_iMarginLeft;
                    title.cjklj = true;
                    position = new PointFloat(title.cjkli * m_viewXY.m_iMarginLeft - title.cjkzk.Width / 2f, y);
                }
                else if (wtefr - m_viewXY.m_iMarginRight < x)
                {
                    // In the right margin, cjkli is the fraction of that margin passed: wtefr 800,
                    // margin 50 and x 775 give overflow 25, cjkli 0.5, and a center at 775.
                    float overflow = x - wtefr + m_viewXY.m_iMarginRight;
                    title.cjkli = overflow / m_viewXY.m_iMarginRight;
                    title.cjklk = true;
                    position = new PointFloat(wtefr - m_viewXY.m_iMarginRight + title.cjkli * m_viewXY.m_iMarginRight - title.cjkzk.Width / 2f, y);
                }
                else if (isSeriesTitle)
                {
                    position = new PointFloat(xAxis.cuike(title.cjklp.X, false) - title.cjkzk.Width / 2f, y);
                }
                else
                {
                    position = new PointFloat(x - title.cjkzk.Width / 2f, y);
                }
            }

            // Rotated titles shift back by half of cjkzk.Width and center horizontally. Angles
            // that are whole turns keep Far alignment from the left edge computed above.
            if (title.m_dAngle % 360 != 0)
            {
                position.X += title.cjkzk.Width / 2f;
                horizAlign = Alignment.Center;
            }
            else
            {
                horizAlign = Alignment.Far;
            }
            // The cjkzh and cjkzi offsets are added last, after every placement case.
            position.X += title.cjkzh;
            position.Y += title.cjkzi;

            return position;
        }
        /// <summary>
        /// Writes each palette step's upper value and color into numbered effect constants, then
        /// the step count, and commits.
        /// </summary>
        void dmwwx(ValueRangePalette palette, Boolean halfTransparent)
        {
            //Parse steps of ValueRangePalette into shader constants
            uint stepCount = 0;
            // cjknd is rebuilt through vrfsk when its size differs from m_listSteps; a null list
            // counts as zero steps.
            if (palette.cjknd.Count != (palette.m_listSteps != null ? palette.m_listSteps.Count : 0))
            {
                palette.vrfsk();
            }
            int count = palette.cjknd.Count;
            for (int i = 0; i < count; i++)
            {
                m_rd.CurrentEffectSetValue(fxpqt.yfrbm(4547) + i.ToString() + fxpqt.yfrbm(4518), (float)palette.cjknd[i].m_dMaxValue);
                ColorRD color = palette.cjknd[i].cjkkl;
                if (halfTransparent)
                {
                    // Half transparency halves alpha by integer division, e.g. 255 becomes 127.
                    color = ColorRD.FromArgb(color.A / 2, color.R, color.G, color.B);
                }
                m_rd.CurrentEffectSetValue(fxpqt.yfrbm(4516) + i.ToString() + fxpqt.yfrbm(4518), ExtensionsClass.qiqxl(color));
                stepCount++;
            }
            m_rd.CurrentEffectSetValue(fxpqt.yfrbm(4538), (int)stepCount);
            m_rd.CurrentEffectCommitChanges();
        }
        /// <summary>
        /// Loads the series palette into the effect, but only for the WireframePalettedByValue
        /// wireframe type; for any other type nothing is set or committed. Unlike dmwwx, it neither
        /// rebuilds cjknd nor alters alpha.
        /// </summary>
        void dmwwy(IntensitySeriesBase series)
        {
            uint stepCount = 0;

            bool palettedByValue = false;
            if (series.m_wireframeType == SurfaceWireframeType.WireframePalettedByValue)
                palettedByValue = true;
            
            if (palettedByValue)
            {
                int count = series.m_palette.cjknd.Count;
                for (int i = 0; i < count; i++)
                {
                    m_rd.CurrentEffectSetValue(fxpqt.yfrbm(4497) + i.ToString() + fxpqt.yfrbm(4212), (float)series.m_palette.cjknd[i].m_dMaxValue);
                    m_rd.CurrentEffectSetValue(fxpqt.yfrbm(4210) + i.ToString() + fxpqt.yfrbm(4212), ExtensionsClass.qiqxl(series.m_palette.cjknd[i].cjkkl));
                    stepCount++;
                }
                m_rd.CurrentEffectSetValue(fxpqt.yfrbm(4168), (int)stepCount);
                m_rd.CurrentEffectCommitChanges();
            }
        }
    }
}
