/*
 * Builds the fill, line and point draw data of a high-low series, and switches rendering into and
 * out of persistent layer textures. The draw-data method checks the axes, works out whether points
 * changed or the X axis moved, and regenerates the segment columns and point lists through the
 * series. It passes them to the renderer m_rd and stores the results on the series, or only
 * records a pixel shift when nothing needs rebuilding. BeginPersistentLayerRendering and
 * EndPersistentLayerRendering must be called as a pair. Begin saves the clip into
 * m_rectOldClipForPersistence, and each layer keeps its previous render target in JCC for End to
 * restore. An intensity layer draws new traces into KCC, combines them with RM into LCC, then
 * swaps RM and LCC.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Arction.RenderingDefinitions;
using Arction.Wpf.SemibindableCharting.Axes;
using Arction.Wpf.SemibindableCharting.SeriesXY;
using Arction.Wpf.SemibindableCharting.Views.ViewXY;
using Color = System.Drawing.Color;
using Image = System.Drawing.Image;


namespace Arction.Wpf.SemibindableCharting
{

    public sealed partial class LightningChartUltimate
    {
        /// <summary>
        /// Creates the fill, line and point shape draw data of a high-low series.
        /// </summary>
        private void CreateHighLowSeriesDrawData(HighLowSeriesBase series, int part, double xMin, double xMax, double xOffset, int reserved)
        {
            // When FWD returns false for the current view, XDC runs first. After that both ZRE and
            // ASE must pass, each with its own message id, or a ChartException with
            // InvalidAxisIndexForSeries is thrown instead of building any data.
            if (!series.FWD(m_viewXY))
            {
                series.XDC(m_viewXY);
            }
            if (!m_viewXY.ZRE(series))
            {
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.FN.C(36883), false);
            }
            if (!m_viewXY.ASE(series))
            {
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.FN.C(37021), false);
            }

            // The index is -1 when the view has no Y axis list or NB is not in it. In Layered
            // layout, which is also the default when no axis layout exists, the index is forced to
            // 0, so a missing Y axis ends the method only in other layouts.
            int iYAxisIndex = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.IndexOf(series.NB) : -1;
            YAxesLayout yAxesLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
            {
                yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
            }
            if (yAxesLayout == YAxesLayout.Layered)
            {
                iYAxisIndex = 0;
            }
            if (iYAxisIndex < 0)
            {
                return;
            }

            // MB is filled lazily from m_iAssignXAxisIndex when that index is below the X axis
            // count, and the result is written back so later calls skip the lookup. Example: with
            // 2 X axes and index 1, MB becomes the second axis; with index 2 it stays null and the
            // method returns.
            AxisX xAxis = series.MB;
            if (xAxis == null)
            {
                if (series.m_iAssignXAxisIndex < (m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes.Count : 0))
                {
                    xAxis = series.MB = m_viewXY.m_listXAxes[series.m_iAssignXAxisIndex];
                }
            }
            // Both axes must be resolved; otherwise nothing is built and the draw data already
            // stored on the series is left as it was.
            if (xAxis == null || series.NB == null)
            {
                return;
            }

            // YLB is reset before HWD gets it by reference. If HWD sets it to true, the method
            // returns before VisibleXMin and the shift fields at the end are updated.
            series.YLB = false;
            series.HWD(ref series.YLB);
            if (series.YLB)
            {
                return;
            }

            // bUpdateMain asks for a rebuild of part 0 and bUpdateExtra for any other part.
            // bScrolled marks a rebuild caused by X axis movement rather than by changed points.
            bool bUpdateMain = false;
            bool bUpdateExtra = false;
            bool bScrolled = false;
            bool bXReversed = xAxis.m_bReversed;

            // For part 0 only, a true BRC result together with a non-empty LL and a non-negative
            // WK sets the points-changed flag, which forces the rebuild below even when no points
            // were added.
            if (xAxis.BRC(part) && xAxis.LL != null && 0 < xAxis.LL.Count && part == 0 && 0 <= xAxis.WK)
            {
                series.m_aHasPointsChangedSinceLastDrawdataUpdate[part] = true;
            }
            if (series.m_aHasPointsChangedSinceLastDrawdataUpdate[part])
            {
                if (part == 0)
                {
                    bUpdateMain = true;
                }
                else
                {
                    bUpdateExtra = true;
                }
            }
            // By operator precedence this reads (NLB < DJB - 1 && YK) || (OLB != xMax && YK), so
            // both conditions need YK on the X axis. Example: with YK true, OLB 10 and xMax 12,
            // the main part is rebuilt as a scroll even though no points changed.
            if (series.NLB < series.DJB - 1 && xAxis.YK || series.OLB != xMax && xAxis.YK)
            {
                bUpdateMain = true;
                bScrolled = true;
            }

            // fShift stays 0 unless a shift is computed below. fPixelRounding is read once from
            // MMB and passed to both segment and point generation, so both use the same rounding.
            float fShift = 0f;
            bool bShiftOnly = false;
            float fPixelRounding = series.MMB;
            bool bShiftComputed = false;

            // Only a flagged rebuild regenerates segments. Otherwise, on a YK axis, the existing
            // draw data is kept and only a shift is recorded.
            if (bUpdateMain || bUpdateExtra)
            {
                // iSegment from SGC selects which slot of the per-segment collections the part 0
                // results replace. iMode is 1 by default and 2 for a non-main part whose DNB list
                // is still empty.
                int iSegment = series.SGC();
                int iMode = 1;
                if (part == 1 && series.DNB.Count == 0)
                {
                    iMode = 2;
                }

                // The previous X, pixel and count are captured before XWD runs, so a change of NLB
                // caused by the call can be detected and the old position can be turned into a
                // shift.
                double dPreviousX = series.IMB;
                float fPreviousPixel = series.JMB;
                int iPreviousCount = series.NLB;
                // XWD gets the visible X range, KS, both margins, the part, the offset, the mode
                // and the rounding. Its segments supply the columns for every fill and line
                // builder below.
                List<HighLowSeriesBase.VG> segments = series.XWD(xMin, xMax, KS, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, part, xOffset, iMode, fPixelRounding);
                bool bCountChanged = iPreviousCount != series.NLB;
                bool bUseColors = series.UUD();

                // IMB equal to double.MinValue means no earlier position exists, so the first
                // build computes no shift. The shift is DRC of the old X minus the stored JMB; for
                // example, DRC giving 280 for a JMB of 300 yields -20. It then goes through IJD
                // when m_bScrollModeShiftPixelRounding is set, and bShiftComputed stops the point
                // pass from replacing it.
                if (xAxis.YK && dPreviousX != double.MinValue)
                {
                    fShift = xAxis.DRC(dPreviousX, false) - fPreviousPixel;
                    if (series.m_bScrollModeShiftPixelRounding)
                    {
                        fShift = IJD(series, fShift);
                    }
                    bShiftComputed = true;
                }

                if (segments != null && 0 < segments.Count)
                {
                    for (int iSeg = 0; iSeg < segments.Count; iSeg++)
                    {
                        DrawColumnForArea[] columns = segments[iSeg].A;
                        // iStart becomes 1 when the segment's C flag is false, the series already
                        // has points (NLB above 0) and BRC is false for this part. It is passed
                        // only to the line builders, so the fill stencil still uses every column.
                        int iStart = 0;
                        if (!segments[iSeg].C && series.NLB > 0 && !xAxis.BRC(part))
                        {
                            iStart = 1;
                        }

                        // Fill and line data are rebuilt only on a count change, a scroll, or when
                        // colors are used and XMB is set. Otherwise, on a YK axis, JMB is put back
                        // to its value from before XWD, so the kept data stays paired with its old
                        // reference pixel.
                        if (bCountChanged || bScrolled || bUseColors && series.XMB)
                        {
                            // A segment without columns is skipped entirely, including its lines.
                            if (columns == null)
                            {
                                continue;
                            }

                            // The fill data is written into PNB and ONB by reference from the
                            // columns, RNB, QNB, the axis direction and both fill colors. VNB or
                            // WNB is passed as one combined flag.
                            m_rd.MakeHighLowAreaStencilDrawData(ref series.PNB, columns, series.RNB, series.QNB, bXReversed, series.VNB || series.WNB, series.m_fill.m_color, series.m_fillReverse.m_color, ref series.ONB);
                            // Part 0 hands the results to H of the iSegment slot of CNB and ENB.
                            // Other parts append non-null results to DNB and FNB, so their data
                            // accumulates across calls.
                            if (part == 0)
                            {
                                series.CNB[iSegment].H(series.PNB);
                                series.ENB[iSegment].H(series.ONB);
                            }
                            else
                            {
                                if (series.PNB != null)
                                {
                                    series.DNB.Add(series.PNB);
                                }
                                if (series.ONB != null)
                                {
                                    series.FNB.Add(series.ONB);
                                }
                            }
                            // PNB and ONB are cleared after hand-off, so the next segment does not
                            // start with the previous buffers in the by-ref arguments.
                            series.PNB = null;
                            series.ONB = null;

                            if (series.m_bLineVisible || series.m_bLineVisibleLow)
                            {
                                bool bHighLineVisible = series.m_bLineVisible;
                                bool bLowLineVisible = series.m_bLineVisibleLow;
                                List<object> lineData;

                                // A highlighted series gets temporary line styles 2 pixels wider
                                // than its own, with pattern, scale, KBB and anti-aliasing copied.
                                // HB records whether this look was used, and the temporaries are
                                // disposed once the line data exists.
                                if (series.IsHighlighted())
                                {
                                    series.HB = true;

                                    LineStyle highlightHigh = new LineStyle((IChartNode)null);
                                    highlightHigh.m_fWidth = series.m_lineStyle.m_fWidth + 2f;
                                    highlightHigh.m_enumPattern = series.m_lineStyle.m_enumPattern;
                                    highlightHigh.m_iPatternScale = series.m_lineStyle.m_iPatternScale;
                                    highlightHigh.KBB = series.m_lineStyle.KBB;
                                    highlightHigh.m_enumAntiAliasing = series.m_lineStyle.m_enumAntiAliasing;

                                    // The low style is copied only when the series has one;
                                    // without it the low line is later built as hidden, using
                                    // placeholder values.
                                    LineStyle highlightLow = null;
                                    if (series.m_lineStyleLow != null)
                                    {
                                        highlightLow = new LineStyle((IChartNode)null);
                                        highlightLow.m_fWidth = series.m_lineStyleLow.m_fWidth + 2f;
                                        highlightLow.m_enumPattern = series.m_lineStyleLow.m_enumPattern;
                                        highlightLow.m_iPatternScale = series.m_lineStyleLow.m_iPatternScale;
                                        highlightLow.KBB = series.m_lineStyleLow.KBB;
                                        highlightLow.m_enumAntiAliasing = series.m_lineStyleLow.m_enumAntiAliasing;
                                    }

                                    // In Blink mode the line colors are mixed with UR at a factor
                                    // of 50 and the IS counter is incremented on each such build.
                                    // Any other mode mixes them with DefaultColors.K at the same
                                    // factor.
                                    if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        IS++;
                                        highlightHigh.m_color = ExtensionsClass.CalculateGradient(series.m_lineStyle.m_color, UR, 50d);
                                        if (highlightLow != null)
                                        {
                                            highlightLow.m_color = ExtensionsClass.CalculateGradient(series.m_lineStyleLow.m_color, UR, 50d);
                                        }
                                    }
                                    else
                                    {
                                        highlightHigh.m_color = ExtensionsClass.CalculateGradient(series.m_lineStyle.m_color, DefaultColors.K, 50d);
                                        if (highlightLow != null)
                                        {
                                            highlightLow.m_color = ExtensionsClass.CalculateGradient(series.m_lineStyleLow.m_color, DefaultColors.K, 50d);
                                        }
                                    }

                                    // MakeLineDrawData takes the low-line settings first, then the
                                    // high-line settings, then iStart. Without a low style, false
                                    // and neutral values fill the low slots: width 1, no pattern,
                                    // scale 1, no anti-aliasing, miter joints and color 0.
                                    if (highlightLow != null)
                                    {
                                        lineData = m_rd.MakeLineDrawData(columns, bLowLineVisible, bHighLineVisible, bUseColors,
                                            highlightLow.m_fWidth, highlightLow.m_enumPattern, highlightLow.m_iPatternScale, highlightLow.m_enumAntiAliasing, highlightLow.KBB, highlightLow.m_color.ToArgb(),
                                            highlightHigh.m_fWidth, highlightHigh.m_enumPattern, highlightHigh.m_iPatternScale, highlightHigh.m_enumAntiAliasing, highlightHigh.KBB, highlightHigh.m_color.ToArgb(), iStart);
                                    }
                                    else
                                    {
                                        lineData = m_rd.MakeLineDrawData(columns, false, bHighLineVisible, bUseColors,
                                            1f, LinePattern.None, 1, LineAntialias.None, LineJointMitering.Miter, 0,
                                            highlightHigh.m_fWidth, highlightHigh.m_enumPattern, highlightHigh.m_iPatternScale, highlightHigh.m_enumAntiAliasing, highlightHigh.KBB, highlightHigh.m_color.ToArgb(), iStart);
                                    }

                                    highlightHigh.Dispose();
                                    if (highlightLow != null)
                                    {
                                        highlightLow.Dispose();
                                    }
                                }
                                else
                                {
                                    series.HB = false;
                                    if (series.m_lineStyleLow != null)
                                    {
                                        lineData = m_rd.MakeLineDrawData(columns, bLowLineVisible, bHighLineVisible, bUseColors,
                                            series.m_lineStyleLow.m_fWidth, series.m_lineStyleLow.m_enumPattern, series.m_lineStyleLow.m_iPatternScale, series.m_lineStyleLow.m_enumAntiAliasing, series.m_lineStyleLow.KBB, series.m_lineStyleLow.m_color.ToArgb(),
                                            series.m_lineStyle.m_fWidth, series.m_lineStyle.m_enumPattern, series.m_lineStyle.m_iPatternScale, series.m_lineStyle.m_enumAntiAliasing, series.m_lineStyle.KBB, series.m_lineStyle.m_color.ToArgb(), iStart);
                                    }
                                    else
                                    {
                                        lineData = m_rd.MakeLineDrawData(columns, false, bHighLineVisible, bUseColors,
                                            1f, LinePattern.None, 1, LineAntialias.None, LineJointMitering.Miter, 0,
                                            series.m_lineStyle.m_fWidth, series.m_lineStyle.m_enumPattern, series.m_lineStyle.m_iPatternScale, series.m_lineStyle.m_enumAntiAliasing, series.m_lineStyle.KBB, series.m_lineStyle.m_color.ToArgb(), iStart);
                                    }
                                }

                                // lineData carries two results that are stored separately. Part 0
                                // hands them to the iSegment slots of YMB and ANB, and other parts
                                // append them to ZMB and BNB. A null entry is skipped.
                                if (part == 0)
                                {
                                    if (lineData[0] != null)
                                    {
                                        series.YMB[iSegment].H(lineData[0]);
                                    }
                                    if (lineData[1] != null)
                                    {
                                        series.ANB[iSegment].H(lineData[1]);
                                    }
                                }
                                else
                                {
                                    if (lineData[0] != null)
                                    {
                                        series.ZMB.Add(lineData[0]);
                                    }
                                    if (lineData[1] != null)
                                    {
                                        series.BNB.Add(lineData[1]);
                                    }
                                }
                            }
                        }
                        else if (xAxis.YK)
                        {
                            series.JMB = fPreviousPixel;
                        }
                    }

                    // Points are handled once per call, after all segments. This happens only when
                    // a point set is visible and a style exists. iPointMode is 1 for a non-main
                    // part whose GMB list is empty and 0 otherwise.
                    if ((series.m_bPointsVisibleHigh || series.m_bPointsVisibleLow) && (series.m_pointStyleHigh != null || series.m_pointStyleLow != null))
                    {
                        double dPreviousPointX = series.MLB;
                        float fPreviousPointPixel = series.KMB;
                        int iPreviousPointCount = series.QLB;
                        int iPointMode = 0;
                        if (part != 0 && series.GMB.Count == 0)
                        {
                            iPointMode = 1;
                        }

                        PointFloat[] lowPoints;
                        int[] pointColors;
                        // QGC returns the high points and fills lowPoints and pointColors through
                        // out parameters. Comparing QLB before and after the call tells whether
                        // the point count changed.
                        PointFloat[] highPoints = series.QGC(xMin, xMax, KS, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, part, xOffset, iPointMode, out lowPoints, fPixelRounding, out pointColors);
                        bool bPointCountChanged = series.QLB != iPreviousPointCount;

                        // Point shapes are rebuilt only on a count change or when XMB is set.
                        // Otherwise, on a YK axis, KMB is put back to its value from before QGC.
                        if (bPointCountChanged || series.XMB)
                        {
                            // The point pass computes its own shift only when the segment pass did
                            // not, the axis is in Scrolling mode and an earlier position exists.
                            // It measures from MLB and KMB instead of IMB and JMB.
                            if (xAxis.YK && dPreviousX != double.MinValue && !bShiftComputed && xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                            {
                                fShift = xAxis.DRC(dPreviousPointX, false) - fPreviousPointPixel;
                                if (series.m_bScrollModeShiftPixelRounding)
                                {
                                    fShift = IJD(series, fShift);
                                }
                            }

                            // Bitmap shapes need a texture id in RM. A negative or disposed id
                            // makes CreateTexture build it again from the style's bitmap and alpha
                            // level, once for the high style and once for the low style.
                            if (highPoints != null)
                            {
                                if (series.m_bPointsVisibleHigh && series.m_pointStyleHigh != null && series.m_pointStyleHigh.m_enumShape == Shape.Bitmap)
                                {
                                    if (series.m_pointStyleHigh.RM < 0 || m_rd.IsTextureDisposed(series.m_pointStyleHigh.RM))
                                    {
                                        series.m_pointStyleHigh.RM = m_rd.CreateTexture(series.m_pointStyleHigh.m_bitmapImage, series.m_pointStyleHigh.m_btBitmapAlphaLevel, false);
                                    }
                                }
                                if (series.m_bPointsVisibleLow && series.m_pointStyleLow != null && series.m_pointStyleLow.m_enumShape == Shape.Bitmap)
                                {
                                    if (series.m_pointStyleLow.RM < 0 || m_rd.IsTextureDisposed(series.m_pointStyleLow.RM))
                                    {
                                        series.m_pointStyleLow.RM = m_rd.CreateTexture(series.m_pointStyleLow.m_bitmapImage, series.m_pointStyleLow.m_btBitmapAlphaLevel, false);
                                    }
                                }

                                PointColoringTarget coloringTarget = ((global::A.UG)series).WGC;
                                // An AreaSeries never draws low points, so its low style is
                                // treated as null. A hidden point set also gets a null style.
                                PointShapeStyle lowStyle = series.m_bPointsVisibleLow ? (series is AreaSeries ? null : series.m_pointStyleLow) : null;
                                PointShapeStyle highStyle = series.m_bPointsVisibleHigh ? series.m_pointStyleHigh : null;

                                // Without a highlight, the series' own styles and the single
                                // pointColors array are used for both point sets.
                                PointShapeStyle lowDrawStyle = lowStyle;
                                PointShapeStyle highDrawStyle = highStyle;
                                int[] lowColors = pointColors;
                                int[] highColors = pointColors;
                                bool bHighlighted = series.IsHighlighted();

                                // When highlighted, each present style is copied with its colors
                                // and bitmap tint mixed toward the highlight color at a factor of
                                // 50 and its size grown by 2 pixels. Its bitmap is cloned and RM
                                // copied, so the copy reuses the texture prepared above. The
                                // copies are disposed after their shape data is made.
                                if (bHighlighted)
                                {
                                    YD colorsClosure = new YD();
                                    series.HB = true;
                                    Color highlightColor = DefaultColors.K;
                                    if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        IS++;
                                        highlightColor = UR;
                                    }

                                    // The closure's A and C both start as pointColors; after the
                                    // optional parallel loops they become the low and high color
                                    // arrays.
                                    colorsClosure.A = pointColors;
                                    highDrawStyle = null;
                                    if (highStyle != null)
                                    {
                                        highDrawStyle = new PointShapeStyle((IChartNode)null, highStyle.m_enumShape,
                                            ExtensionsClass.CalculateGradient2(highStyle.m_color1, highlightColor, 50d),
                                            ExtensionsClass.CalculateGradient2(highStyle.m_color2, highlightColor, 50d),
                                            ExtensionsClass.CalculateGradient2(highStyle.m_color3, highlightColor, 50d),
                                            highStyle.BorderColor, highStyle.m_fWidth + 2f, highStyle.m_fHeight + 2f, highStyle.m_fBorderWidth,
                                            highStyle.m_fAngle, highStyle.m_fBodyThickness, highStyle.m_enumGradientFill, highStyle.m_enumLinearGradientDirection, (BitmapFrame)null);
                                        // With point coloring on, Parallel.For runs F of the
                                        // colorizer over every index of pointColors, with the
                                        // closure and the highlight ARGB value set on it.
                                        if (coloringTarget != PointColoringTarget.Off)
                                        {
                                            ZD highColorizer = new ZD();
                                            highColorizer.A = colorsClosure;
                                            highColorizer.C = highlightColor.ToArgb();
                                            Parallel.For(0, pointColors.Length, global::A.TM.I, new Action<int>(highColorizer.F));
                                        }
                                        highDrawStyle.DIB = false;
                                        if (highStyle.m_bitmapImage != null)
                                        {
                                            highDrawStyle.m_bitmapImage = (Image)highStyle.m_bitmapImage.Clone();
                                        }
                                        highDrawStyle.BIB = highStyle.BIB;
                                        highDrawStyle.CIB = highStyle.CIB;
                                        highDrawStyle.RM = highStyle.RM;
                                        highDrawStyle.m_colorBitmapImageTint = ExtensionsClass.CalculateGradient(highStyle.m_colorBitmapImageTint, highlightColor, 50d);
                                    }
                                    colorsClosure.C = pointColors;

                                    lowDrawStyle = null;
                                    if (lowStyle != null)
                                    {
                                        lowDrawStyle = new PointShapeStyle((IChartNode)null, lowStyle.m_enumShape,
                                            ExtensionsClass.CalculateGradient2(lowStyle.m_color1, highlightColor, 50d),
                                            ExtensionsClass.CalculateGradient2(lowStyle.m_color2, highlightColor, 50d),
                                            ExtensionsClass.CalculateGradient2(lowStyle.m_color3, highlightColor, 50d),
                                            lowStyle.BorderColor, lowStyle.m_fWidth + 2f, lowStyle.m_fHeight + 2f, lowStyle.m_fBorderWidth,
                                            lowStyle.m_fAngle, lowStyle.m_fBodyThickness, lowStyle.m_enumGradientFill, lowStyle.m_enumLinearGradientDirection, (BitmapFrame)null);
                                        if (coloringTarget != PointColoringTarget.Off)
                                        {
                                            AE lowColorizer = new AE();
                                            lowColorizer.A = colorsClosure;
                                            lowColorizer.C = highlightColor.ToArgb();
                                            Parallel.For(0, pointColors.Length, global::A.TM.I, new Action<int>(lowColorizer.F));
                                        }
                                        lowDrawStyle.DIB = false;
                                        if (lowStyle.m_bitmapImage != null)
                                        {
                                            lowDrawStyle.m_bitmapImage = (Image)lowStyle.m_bitmapImage.Clone();
                                        }
                                        lowDrawStyle.BIB = lowStyle.BIB;
                                        lowDrawStyle.CIB = lowStyle.CIB;
                                        lowDrawStyle.RM = lowStyle.RM;
                                        lowDrawStyle.m_colorBitmapImageTint = ExtensionsClass.CalculateGradient(lowStyle.m_colorBitmapImageTint, highlightColor, 50d);
                                    }

                                    lowColors = colorsClosure.A;
                                    highColors = colorsClosure.C;
                                }
                                else
                                {
                                    series.HB = false;
                                }

                                // Part 0 hands shape data to the iSegment slots of KNB for low
                                // points and MNB for high points. Other parts append to LNB and
                                // NNB. Each call gets the negated m_bMouseInteraction flag and the
                                // coloring target.
                                if (part == 0)
                                {
                                    if (lowDrawStyle != null)
                                    {
                                        object lowShapeData = null;
                                        m_rd.MakeShapeListDrawData(ref lowShapeData, lowPoints, ExtensionsClass.ZC(lowDrawStyle), !series.m_bMouseInteraction, false, lowColors, coloringTarget);
                                        series.KNB[iSegment].H(lowShapeData);
                                    }
                                    if (highDrawStyle != null)
                                    {
                                        object highShapeData = null;
                                        m_rd.MakeShapeListDrawData(ref highShapeData, highPoints, ExtensionsClass.ZC(highDrawStyle), !series.m_bMouseInteraction, false, highColors, coloringTarget);
                                        series.MNB[iSegment].H(highShapeData);
                                    }
                                }
                                else
                                {
                                    if (lowDrawStyle != null)
                                    {
                                        object lowShapeData = null;
                                        m_rd.MakeShapeListDrawData(ref lowShapeData, lowPoints, ExtensionsClass.ZC(lowDrawStyle), !series.m_bMouseInteraction, false, lowColors, coloringTarget);
                                        series.LNB.Add(lowShapeData);
                                    }
                                    if (highDrawStyle != null)
                                    {
                                        object highShapeData = null;
                                        m_rd.MakeShapeListDrawData(ref highShapeData, highPoints, ExtensionsClass.ZC(highDrawStyle), !series.m_bMouseInteraction, false, highColors, coloringTarget);
                                        series.NNB.Add(highShapeData);
                                    }
                                }

                                if (bHighlighted)
                                {
                                    if (lowDrawStyle != null)
                                    {
                                        lowDrawStyle.Dispose();
                                    }
                                    if (highDrawStyle != null)
                                    {
                                        highDrawStyle.Dispose();
                                    }
                                }
                            }
                        }
                        else if (xAxis.YK)
                        {
                            series.KMB = fPreviousPointPixel;
                        }
                    }
                }
            }
            else if (xAxis.YK)
            {
                if (xAxis.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    fShift = xAxis.DRC(series.m_stat.VisibleXMin, false) - xAxis.DRC(xMin, false);
                    series.JMB += fShift;
                    if (series.m_bScrollModeShiftPixelRounding)
                    {
                        fShift = IJD(series, fShift);
                    }
                }
                bShiftOnly = true;
            }

            // Every path that reaches the end stores xMin, so the next call measures from it. SNB
            // marks a shift-only update, and TNB and UNB both receive the same shift.
            series.m_stat.VisibleXMin = xMin;
            series.SNB = bShiftOnly;
            series.TNB = fShift;
            series.UNB = fShift;
        }

        /// <summary>
        /// Starts rendering into a persistent rendering layer.
        /// </summary>
        internal void BeginPersistentLayerRendering(PersistentSeriesRenderingLayerBase layer)
        {
            // Nothing happens without a renderer or unless RU equals LD.C. The clip saved here is
            // restored in EndPersistentLayerRendering, so a second begin before the end overwrites
            // the saved clip.
            if (m_rd != null && RU == LD.C)
            {
                m_rectOldClipForPersistence = m_rd.GetClipRect();
                m_rd.SetClipRect(RectangleF.Empty);
                // Plain layers and intensity layers are set up differently. Any other layer type
                // only gets the clip change.
                if (layer is PersistentSeriesRenderingLayer)
                {
                    BeginPersistentSeriesLayer((PersistentSeriesRenderingLayer)layer);
                    return;
                }
                if (layer is PersistentSeriesRenderingIntensityLayer)
                {
                    BeginPersistentIntensityLayer((PersistentSeriesRenderingIntensityLayer)layer);
                }
            }
        }

        /// <summary>
        /// Sets the layer texture as render target and applies pending clearing and alpha multiplying.
        /// </summary>
        internal void BeginPersistentSeriesLayer(PersistentSeriesRenderingLayer layer)
        {
            // A missing or disposed layer texture makes the layer run IPE first. An invalid device
            // ends the method with the render target unchanged.
            if (layer.RM < 0 || m_rd.IsTextureDisposed(layer.RM))
            {
                layer.IPE();
            }
            if (!m_rd.IsValidDevice())
            {
                return;
            }

            // JCC keeps the render target active before the switch, so EndPersistentLayerRendering
            // can return to it. It is captured only when not held or already disposed.
            if (layer.JCC < 0 || m_rd.IsTextureDisposed(layer.JCC))
            {
                layer.JCC = m_rd.GetRenderTarget();
            }
            // When NV equals 9, a drawing frame is started here on the layer texture, and
            // EndPersistentLayerRendering ends it.
            m_rd.SetRenderTarget(0, ref layer.RM, false);
            if (NV == 9)
            {
                m_rd.StartDrawingFrame(false);
            }

            // Pending work is applied in a fixed order. A pending clear runs first. Then either an
            // alpha multiply or a copy from m_oldTexture runs, each ending the method. The stencil
            // is cleared only when neither is pending and no clear happened.
            bool bCleared = false;
            if (layer.m_bClearPending)
            {
                m_rd.Clear(layer.m_clearColor, 0f, 0);
                layer.m_bClearPending = false;
                bCleared = true;
            }

            // The pending alpha multiply clears the target and redraws m_oldTexture through the
            // AlphaMultiply effect, with m_fAlphaFactor as its parameter. Alpha blending is off
            // during that draw and back on afterwards.
            if (layer.m_bAlphaMultiplyPending)
            {
                if (!bCleared)
                {
                    m_rd.Clear(layer.m_clearColor, 0f, 0);
                }
                int iWidth = layer.m_iWidth;
                int iHeight = layer.m_iHeight;

                m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.AlphaMultiply, (int[])null));
                // If the effect fails to load, the method returns with the target cleared and
                // m_bAlphaMultiplyPending still true, so the multiply runs again on the next
                // begin.
                if (!m_rd.CurrentEffectLoaded())
                {
                    return;
                }
                m_rd.CurrentEffectSetTechnique(global::A.FN.C(34273));
                m_rd.CurrentEffectBegin();
                m_rd.CurrentEffectSetValue(global::A.FN.C(34300), layer.m_fAlphaFactor);
                m_rd.CurrentEffectCommitChanges();
                m_rd.CurrentEffectBeginPass(0);

                m_rd.SetRenderState(RenderState.AlphaBlendEnable, false);
                // When NV equals 9, the destination ends one pixel short in each direction.
                // Example: an 800 by 600 layer is drawn to 799 by 599; otherwise the full 800 by
                // 600 is used.
                if (NV == 9)
                {
                    m_rd.DrawTexture(layer.m_oldTexture, 0, 0, iWidth - 1, iHeight - 1);
                }
                else
                {
                    m_rd.DrawTexture(layer.m_oldTexture, 0, 0, iWidth, iHeight);
                }
                m_rd.SetRenderState(RenderState.AlphaBlendEnable, true);

                m_rd.CurrentEffectEndPass();
                m_rd.CurrentEffectEnd();
                layer.m_bAlphaMultiplyPending = false;
                return;
            }

            // After a texture was recreated, m_oldTexture is copied in without blending so earlier
            // content carries over. The flag is reset so the copy happens only once.
            if (layer.m_bTextureRecreatingCloneFromOldTexture)
            {
                if (!bCleared)
                {
                    m_rd.Clear(layer.m_clearColor, 0f, 0);
                }
                m_rd.SetRenderState(RenderState.AlphaBlendEnable, false);
                int iWidth = layer.m_iWidth;
                int iHeight = layer.m_iHeight;
                if (NV == 9)
                {
                    m_rd.DrawTexture(layer.m_oldTexture, 0, 0, iWidth - 1, iHeight - 1);
                }
                else
                {
                    m_rd.DrawTexture(layer.m_oldTexture, 0, 0, iWidth, iHeight);
                }
                m_rd.SetRenderState(RenderState.AlphaBlendEnable, true);
                layer.m_bTextureRecreatingCloneFromOldTexture = false;
                return;
            }

            if (!bCleared)
            {
                m_rd.ClearStencil(Color.Transparent, 0);
            }
        }

        /// <summary>
        /// Prepares the new trace texture of an intensity layer as render target.
        /// </summary>
        internal void BeginPersistentIntensityLayer(PersistentSeriesRenderingIntensityLayer layer)
        {
            // A missing or disposed RM makes the layer run Clear with MCC held false during the
            // call and set back to true afterwards.
            if (layer.RM < 0 || m_rd.IsTextureDisposed(layer.RM))
            {
                layer.MCC = false;
                layer.Clear();
                layer.MCC = true;
            }
            // KCC, the target new traces are drawn into, is passed to CC when its size no longer
            // matches KS by JS. It is then created at that size when negative or disposed, so a
            // resized chart gets a matching target.
            if (0 <= layer.KCC && !m_rd.IsTextureDisposed(layer.KCC) && !m_rd.TextureSizeMatch(layer.KCC, KS, JS))
            {
                ExtensionsClass.CC(this, ref layer.KCC);
            }
            if (layer.KCC == -1 || m_rd.IsTextureDisposed(layer.KCC))
            {
                layer.KCC = m_rd.CreateRenderTargetTexture(KS, JS);
            }
            if (layer.JCC == -1 || m_rd.IsTextureDisposed(layer.JCC))
            {
                layer.JCC = m_rd.GetRenderTarget();
            }
            // m_bUseBeginSceneEndScene records whether NV equals 9, so the end call knows a frame
            // was started. The trace target is cleared to m_clearColor on every begin.
            m_rd.SetRenderTarget(0, ref layer.KCC, false);
            layer.m_bUseBeginSceneEndScene = NV == 9;
            if (layer.m_bUseBeginSceneEndScene)
            {
                m_rd.StartDrawingFrame(false);
            }
            m_rd.Clear(layer.m_clearColor, 0f, 0);
        }

        /// <summary>
        /// Finishes rendering into a persistent rendering layer and restores the previous render target.
        /// </summary>
        internal void EndPersistentLayerRendering(PersistentSeriesRenderingLayerBase layer)
        {
            // The method requires a renderer, a valid device and RU equal to LD.C. Otherwise
            // nothing is restored, including the clip saved by the begin call.
            if (m_rd != null && m_rd.IsValidDevice() && RU == LD.C)
            {
                if (layer is PersistentSeriesRenderingIntensityLayer)
                {
                    // For an intensity layer, the frame on KCC is ended first. Then RM is drawn
                    // into LCC, with the effect's two textures set to RM and KCC when encoding is
                    // on. Finally RM and LCC are swapped, so RM holds what was just drawn and the
                    // former RM becomes the next output target.
                    PersistentSeriesRenderingIntensityLayer intensityLayer = (PersistentSeriesRenderingIntensityLayer)layer;
                    int iWidth = KS;
                    int iHeight = JS;
                    if (intensityLayer.m_bUseBeginSceneEndScene)
                    {
                        m_rd.EndScene();
                    }
                    // LCC is checked and recreated at the KS by JS size the same way as KCC.
                    if (0 <= intensityLayer.LCC && !m_rd.IsTextureDisposed(intensityLayer.LCC) && !m_rd.TextureSizeMatch(intensityLayer.LCC, KS, JS))
                    {
                        ExtensionsClass.CC(this, ref intensityLayer.LCC);
                    }
                    if (intensityLayer.LCC < 0 || m_rd.IsTextureDisposed(intensityLayer.LCC))
                    {
                        intensityLayer.LCC = m_rd.CreateRenderTargetTexture(KS, JS);
                    }

                    if (intensityLayer.m_bUseEncodeEffect)
                    {
                        int iEffectParameter = EJD();
                        m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.IntensityHistory, new int[] { iEffectParameter }));
                        // If the IntensityHistory effect does not load, the method restores the
                        // clip and returns without switching the render target back. When NV
                        // equals 9 and neither aux nor save surface is used, JCC is passed to CC
                        // first.
                        if (!m_rd.CurrentEffectLoaded())
                        {
                            if (!m_rd.UseAuxSurface() && !m_rd.UseSaveSurface() && 0 <= layer.JCC && NV == 9)
                            {
                                ExtensionsClass.CC(this, ref layer.JCC);
                            }
                            m_rd.SetClipRect(m_rectOldClipForPersistence);
                            return;
                        }

                        m_rd.SetRenderTarget(0, ref intensityLayer.LCC, false);
                        if (intensityLayer.m_bUseBeginSceneEndScene)
                        {
                            m_rd.StartDrawingFrame(false);
                        }
                        m_rd.Clear(layer.m_clearColor, 0f, 0);
                        m_rd.CurrentEffectSetTexture(global::A.FN.C(37159), intensityLayer.RM);
                        m_rd.CurrentEffectSetTexture(global::A.FN.C(37184), intensityLayer.KCC);
                        m_rd.CurrentEffectSetTechnique(global::A.FN.C(37211));
                        m_rd.CurrentEffectSetValue(global::A.FN.C(37262), (float)intensityLayer.m_dHistoryIntensityFactor);

                        // The new-trace intensity is scaled to the range 0 to 1. When the
                        // palette's last-step maximum and its minimum differ, it is divided by
                        // that maximum, then clamped. Example: 50 with a maximum of 200 gives
                        // 0.25, and 300 gives 1.5, clamped to 1.
                        double dMax = intensityLayer.m_palette.KTB[intensityLayer.m_palette.KTB.Count - 1].m_dMaxValue;
                        double dMin = intensityLayer.m_palette.m_dMinValue;
                        double dIntensity = intensityLayer.m_dNewTraceIntensity;
                        if (dMax - dMin != 0d)
                        {
                            dIntensity = intensityLayer.m_dNewTraceIntensity / dMax;
                        }
                        if (dIntensity > 1d)
                        {
                            dIntensity = 1d;
                        }
                        if (dIntensity < 0d)
                        {
                            dIntensity = 0d;
                        }
                        m_rd.CurrentEffectSetValue(global::A.FN.C(37327), (float)dIntensity);
                        m_rd.CurrentEffectCommitChanges();
                        m_rd.CurrentEffectBegin();
                        m_rd.CurrentEffectBeginPass(0);
                    }
                    else
                    {
                        // Without the encode effect, RM is copied into the cleared LCC as is.
                        m_rd.SetRenderTarget(0, ref intensityLayer.LCC, false);
                        if (intensityLayer.m_bUseBeginSceneEndScene)
                        {
                            m_rd.StartDrawingFrame(false);
                        }
                        m_rd.Clear(layer.m_clearColor, 0f, 0);
                    }

                    if (NV == 9)
                    {
                        m_rd.DrawTexture(layer.RM, 0, 0, iWidth - 1, iHeight - 1);
                    }
                    else
                    {
                        m_rd.DrawTexture(layer.RM, 0, 0, iWidth, iHeight);
                    }

                    if (intensityLayer.m_bUseEncodeEffect)
                    {
                        m_rd.CurrentEffectEndPass();
                        m_rd.CurrentEffectEnd();
                    }
                    if (intensityLayer.m_bUseBeginSceneEndScene)
                    {
                        m_rd.EndScene();
                    }

                    int iSwap = intensityLayer.RM;
                    intensityLayer.RM = intensityLayer.LCC;
                    intensityLayer.LCC = iSwap;
                }
                else if (NV == 9)
                {
                    m_rd.EndScene();
                }

                // The render target saved in JCC is restored, and the clip saved at begin is put
                // back last.
                m_rd.SetRenderTarget(0, ref layer.JCC, false);
                // With NV equal to 9 and neither aux nor save surface in use, JCC is then passed
                // to CC by reference.
                if (NV == 9 && !m_rd.UseAuxSurface() && !m_rd.UseSaveSurface() && 0 <= layer.JCC)
                {
                    ExtensionsClass.CC(this, ref layer.JCC);
                }
                m_rd.SetClipRect(m_rectOldClipForPersistence);
            }
        }
    }
}
