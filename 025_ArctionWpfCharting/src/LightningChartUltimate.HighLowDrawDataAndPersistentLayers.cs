/*
 * Builds cached draw data for high-low series in the XY view, and switches chart rendering into
 * and out of persistent layer textures. UpdateHighLowSeriesDrawData checks the series' axis
 * assignment. It then either rebuilds the fill, line and point draw data for the main data set
 * (index 0) or the appended data set, or only records a pixel shift while the X axis scrolls. It
 * stores the results in per-buffer slots or appended lists on the series. BeginPersistentLayer and
 * EndPersistentLayer must be called as a pair: Begin saves the clip rectangle and the current
 * render target, and End restores both. For intensity layers, End also merges the frame into the
 * history texture and swaps the two textures. BuildPersistentLayerDrawData splits a series list by
 * type and hands each group to its own pair of draw-data builders.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;
using Arction.RenderingEngine9;
using Arction.RenderingEngine;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Views.ViewXY;
using System.Drawing;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.Views.ViewPolar;
using Arction.Wpf.Charting.Views.ViewSmith;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;
using Rectangle = System.Windows.Shapes.Rectangle;
using Pen = System.Windows.Media.Pen;
using RenderingDefinitions = Arction.RenderingDefinitions;
using Image = System.Windows.Controls.Image;
using Bitmap = System.Drawing.Bitmap;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
    public sealed partial class LightningChart : System.Windows.Controls.ContentControl, System.Windows.IWeakEventListener
    {
        /// <summary>
        /// Decides between a full rebuild, an appended rebuild, a shift-only update or nothing for
        /// one data set of a series. On a rebuild, each segment from WTD yields fill stencil data,
        /// high and low line data and, if visible, point shape data; at the end the visible X
        /// minimum and the shift are written back to the series for the next call and for drawing.
        /// </summary>
        private void UpdateHighLowSeriesDrawData(HighLowSeriesBase series, int dataSetIndex, double xMin, double xMax, double xReference, int reserved)
        {
            // When series.GTD reports false for this view, series.TDC runs first, before the
            // axis-index checks below read the series.
            if (!series.GTD(m_viewXY))
            {
                series.TDC(m_viewXY);
            }

            // The two checks raise the same message type with different message texts, so a
            // failing series stops the whole update with an exception rather than returning
            // quietly.
            if (!m_viewXY.DNE(series))
            {
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.DM.C(30706), false);
            }
            if (!m_viewXY.ENE(series))
            {
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.DM.C(30844), false);
            }

            // Evaluates to -1 both when the Y axis list is null and when series.NB is not in it;
            // the layout check below decides whether -1 ends the method.
            int yAxisIndex = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.IndexOf(series.NB) : -1;
            // Layered is the default when the view has no axis layout object, so a series with an
            // unknown Y axis is still processed in that case.
            YAxesLayout layout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
            {
                layout = m_viewXY.m_axisLayout.m_YAxesLayout;
            }
            if (layout == YAxesLayout.Layered)
            {
                yAxisIndex = 0;
            }
            // Only a non-layered layout can reach here with -1, and then the method returns
            // without touching any draw data or shift fields.
            if (yAxisIndex < 0)
            {
                return;
            }

            AxisX axisX = series.MB;
            int xAxisCount = m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes.Count : 0;
            // Resolves a missing X axis from the assigned index, only while that index is below
            // the axis count, and caches the axis back into series.MB so later calls skip the
            // lookup.
            if (axisX == null && series.m_iAssignXAxisIndex < xAxisCount)
            {
                axisX = m_viewXY.m_listXAxes[series.m_iAssignXAxisIndex];
                series.MB = axisX;
            }
            if (axisX == null || series.NB == null)
            {
                return;
            }

            // WLB is reset before ITD may set it through the ref parameter; when it comes back
            // true the method returns early, so VisibleXMin, QNB, RNB and SNB keep their previous
            // values.
            series.WLB = false;
            series.ITD(ref series.WLB);
            if (series.WLB)
            {
                return;
            }

            bool rebuildMain = false;
            bool rebuildAppended = false;
            bool scrolled = false;
            // Taken from series.MB, which at this point is the same axis as axisX, either set
            // earlier or assigned just above.
            bool xReversed = series.MB.m_bReversed;

            // Forces a rebuild of data set 0 when GPC is true for this data set, IL holds items
            // and TK is non-negative, even if no points were added.
            if (axisX.GPC(dataSetIndex) && axisX.IL != null && axisX.IL.Count > 0 && dataSetIndex == 0 && axisX.TK >= 0)
            {
                series.m_aHasPointsChangedSinceLastDrawdataUpdate[dataSetIndex] = true;
            }

            // The per-data-set change flag selects the target: index 0 rebuilds the main buffers,
            // and any other index rebuilds the appended lists.
            if (series.m_aHasPointsChangedSinceLastDrawdataUpdate[dataSetIndex])
            {
                if (dataSetIndex == 0)
                {
                    rebuildMain = true;
                }
                else
                {
                    rebuildAppended = true;
                }
            }

            // Applies only when axisX.VK is true. Example: LLB 5 and CJB 10 gives 5 < 9, so the
            // main data is rebuilt. A change in xMax since the last stored MLB also forces it.
            // Setting scrolled makes every segment regenerate below, even when the column count is
            // unchanged.
            if ((series.LLB < series.CJB - 1 && axisX.VK) || (series.MLB != xMax && axisX.VK))
            {
                rebuildMain = true;
                scrolled = true;
            }

            // shift stays 0 unless a scrolling axis supplies one, and shiftOnly becomes true only
            // in the no-rebuild branch at the end. drawOffset (KMB) is passed unchanged to both
            // the column and the point builders.
            float shift = 0f;
            bool shiftOnly = false;
            float drawOffset = series.KMB;
            bool shiftCalculated = false;

            if (rebuildMain || rebuildAppended)
            {
                // bufferIndex picks the slot used in ANB, CNB, WMB, YMB, INB and KNB for data set
                // 0; appended data goes to plain lists instead.
                int bufferIndex = series.MGC();
                // mode is passed to WTD; it is 1 in every case except appending data set 1 into an
                // empty BNB list, which uses 2.
                int mode = 1;
                if (dataSetIndex == 0 && series.ANB[bufferIndex].L.Count == 0 && !series.m_bContinuousOverScaleBreak)
                {
                    mode = 1;
                }
                else if (dataSetIndex == 1 && series.BNB.Count == 0)
                {
                    mode = 2;
                }

                // These values are read before WTD because the countChanged test below compares
                // LLB before and after the call. A GMB of double.MinValue means there is no
                // earlier first X to shift from.
                double previousFirstX = series.GMB;
                float previousPixel = series.HMB;
                int previousCount = series.LLB;

                var segments = series.WTD(xMin, xMax, KS, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, dataSetIndex, xReference, mode, drawOffset);
                bool countChanged = previousCount != series.LLB;
                bool lineMode = series.CSD();

                // shift is the pixel where the earlier first X now falls minus the pixel stored
                // for it. Example: stored pixel 120, now mapping to 100, gives -20. BHD adjusts it
                // when pixel rounding is on, and shiftCalculated keeps the point pass from
                // overwriting it.
                if (axisX.VK && previousFirstX != double.MinValue)
                {
                    shift = axisX.IPC(previousFirstX, false) - previousPixel;
                    if (series.m_bScrollModeShiftPixelRounding)
                    {
                        shift = BHD(series, shift);
                    }
                    shiftCalculated = true;
                }

                if (segments != null && segments.Count > 0)
                {
                    for (int segmentIndex = 0; segmentIndex < segments.Count; segmentIndex++)
                    {
                        RenderingDefinitions.DrawColumnForArea[] columns = segments[segmentIndex].A;
                        int firstIndex = 0;
                        // Skips column 0 when drawing lines if the segment's C flag is false, LLB
                        // is positive and GPC is false for this data set. firstIndex is passed
                        // only to MakeLineDrawData.
                        if (!segments[segmentIndex].C && series.LLB > 0 && !axisX.GPC(dataSetIndex))
                        {
                            firstIndex = 1;
                        }

                        // Geometry is regenerated only when the column count changed, the view
                        // scrolled, or line mode is on with VMB set. Otherwise, on a VK axis, HMB
                        // is put back to its earlier pixel so the stored shift base stays valid.
                        if (countChanged || scrolled || (lineMode && series.VMB))
                        {
                            // A segment with no columns produces neither fill nor lines; the loop
                            // moves on to the next segment.
                            if (columns == null)
                            {
                                continue;
                            }

                            // NNB and MNB are filled through ref parameters. The reverse-fill flag
                            // is true when either TNB or UNB is set, and both the normal and
                            // reverse fill colors are passed.
                            m_rd.MakeHighLowAreaStencilDrawData(ref series.NNB, columns, series.PNB, series.ONB, xReversed, series.TNB || series.UNB, series.m_fill.m_color, series.m_fillReverse.m_color, ref series.MNB);
                            // Data set 0 hands the results to the current buffer slot via H, while
                            // appended data adds only non-null entries to BNB and DNB.
                            if (dataSetIndex == 0)
                            {
                                series.ANB[bufferIndex].H(series.NNB);
                                series.CNB[bufferIndex].H(series.MNB);
                            }
                            else
                            {
                                if (series.NNB != null)
                                {
                                    series.BNB.Add(series.NNB);
                                }
                                if (series.MNB != null)
                                {
                                    series.DNB.Add(series.MNB);
                                }
                            }
                            // Both fields are cleared after they are stored, so the next segment's
                            // ref call starts from null instead of reusing this segment's objects.
                            series.NNB = null;
                            series.MNB = null;

                            // When both line flags are off, the fill is kept and no line draw data
                            // is built for this segment.
                            if (!series.m_bLineVisible && !series.m_bLineVisibleLow)
                            {
                                continue;
                            }

                            bool highLineVisible = series.m_bLineVisible;
                            bool lowLineVisible = series.m_bLineVisibleLow;
                            List<Arction.RenderingEngine.DrawData> lineData;

                            // A highlighted series draws its lines with temporary LineStyle copies
                            // that are 2 pixels wider than the originals. Their colors come from a
                            // 50% gradient toward the highlight color, so the series' own styles
                            // are never modified. The copies are disposed once the line data is
                            // built.
                            if (series.IsHighlighted())
                            {
                                series.HB = true;

                                LineStyle highLine = new LineStyle(null);
                                highLine.m_fWidth = series.m_lineStyle.m_fWidth + 2f;
                                highLine.m_enumPattern = series.m_lineStyle.m_enumPattern;
                                highLine.m_iPatternScale = series.m_lineStyle.m_iPatternScale;
                                highLine.KBB = series.m_lineStyle.KBB;
                                highLine.m_enumAntiAliasing = series.m_lineStyle.m_enumAntiAliasing;

                                LineStyle lowLine = null;
                                if (series.m_lineStyleLow != null)
                                {
                                    lowLine = new LineStyle(null);
                                    lowLine.m_fWidth = series.m_lineStyleLow.m_fWidth + 2f;
                                    lowLine.m_enumPattern = series.m_lineStyleLow.m_enumPattern;
                                    lowLine.m_iPatternScale = series.m_lineStyleLow.m_iPatternScale;
                                    lowLine.KBB = series.m_lineStyleLow.KBB;
                                    lowLine.m_enumAntiAliasing = series.m_lineStyleLow.m_enumAntiAliasing;
                                }

                                System.Drawing.Color highlightColor = DefaultColors.K;
                                // In Blink mode, the counter IS is advanced on each segment that
                                // builds highlighted lines, and UR replaces DefaultColors.K as the
                                // blend target.
                                if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    IS++;
                                    highlightColor = UR;
                                }
                                highLine.m_color = ExtensionsClass.CalculateGradient(series.m_lineStyle.m_color, highlightColor, 50d);
                                if (lowLine != null)
                                {
                                    lowLine.m_color = ExtensionsClass.CalculateGradient(series.m_lineStyleLow.m_color, highlightColor, 50d);
                                }

                                // Without a low line style, the low line is passed with visibility
                                // false and fixed parameters (width 1, no pattern, no
                                // antialiasing, automatic mitering, color 0), and only the high
                                // line is configured.
                                if (lowLine != null)
                                {
                                    lineData = m_rd.MakeLineDrawData(columns, lowLineVisible, highLineVisible, lineMode,
                                        lowLine.m_fWidth, lowLine.m_enumPattern, lowLine.m_iPatternScale, lowLine.m_enumAntiAliasing, lowLine.KBB, lowLine.m_color.ToArgb(),
                                        highLine.m_fWidth, highLine.m_enumPattern, highLine.m_iPatternScale, highLine.m_enumAntiAliasing, highLine.KBB, highLine.m_color.ToArgb(), firstIndex);
                                }
                                else
                                {
                                    lineData = m_rd.MakeLineDrawData(columns, false, highLineVisible, lineMode,
                                        1f, RenderingDefinitions.LinePattern.None, 1, RenderingDefinitions.LineAntialias.None, RenderingDefinitions.LineJointMitering.Automatic, 0,
                                        highLine.m_fWidth, highLine.m_enumPattern, highLine.m_iPatternScale, highLine.m_enumAntiAliasing, highLine.KBB, highLine.m_color.ToArgb(), firstIndex);
                                }

                                highLine.Dispose();
                                if (lowLine != null)
                                {
                                    lowLine.Dispose();
                                }
                            }
                            else
                            {
                                series.HB = false;
                                LineStyle highLine = series.m_lineStyle;
                                LineStyle lowLine = series.m_lineStyleLow;
                                if (lowLine != null)
                                {
                                    lineData = m_rd.MakeLineDrawData(columns, lowLineVisible, highLineVisible, lineMode,
                                        lowLine.m_fWidth, lowLine.m_enumPattern, lowLine.m_iPatternScale, lowLine.m_enumAntiAliasing, lowLine.KBB, lowLine.m_color.ToArgb(),
                                        highLine.m_fWidth, highLine.m_enumPattern, highLine.m_iPatternScale, highLine.m_enumAntiAliasing, highLine.KBB, highLine.m_color.ToArgb(), firstIndex);
                                }
                                else
                                {
                                    lineData = m_rd.MakeLineDrawData(columns, false, highLineVisible, lineMode,
                                        1f, RenderingDefinitions.LinePattern.None, 1, RenderingDefinitions.LineAntialias.None, RenderingDefinitions.LineJointMitering.Automatic, 0,
                                        highLine.m_fWidth, highLine.m_enumPattern, highLine.m_iPatternScale, highLine.m_enumAntiAliasing, highLine.KBB, highLine.m_color.ToArgb(), firstIndex);
                                }
                            }

                            // lineData is read at indexes 0 and 1, so MakeLineDrawData must return
                            // at least two entries. Entry 0 goes to WMB or XMB and entry 1 to YMB
                            // or ZMB, and null entries are skipped.
                            if (dataSetIndex == 0)
                            {
                                if (lineData[0] != null)
                                {
                                    series.WMB[bufferIndex].H(lineData[0]);
                                }
                                if (lineData[1] != null)
                                {
                                    series.YMB[bufferIndex].H(lineData[1]);
                                }
                            }
                            else
                            {
                                if (lineData[0] != null)
                                {
                                    series.XMB.Add(lineData[0]);
                                }
                                if (lineData[1] != null)
                                {
                                    series.ZMB.Add(lineData[1]);
                                }
                            }
                        }
                        else if (axisX.VK)
                        {
                            // Restores the earlier first-X pixel when this segment's geometry was
                            // kept, since WTD may have changed HMB.
                            series.HMB = previousPixel;
                        }
                    }

                    // Points are built once per call, after all segments, and only when at least
                    // one point flag is on and at least one point style exists.
                    if ((series.m_bPointsVisibleHigh || series.m_bPointsVisibleLow) && (series.m_pointStyleHigh != null || series.m_pointStyleLow != null))
                    {
                        // KLB, IMB and OLB are read before KGC for the same reason as the line
                        // values above: pointCountChanged compares OLB before and after the call.
                        double previousPointX = series.KLB;
                        float previousPointPixel = series.IMB;
                        int previousPointCount = series.OLB;

                        // pointMode is 1 only when appending a data set other than 0 while EMB is
                        // empty; otherwise it is 0.
                        int pointMode = 0;
                        if (dataSetIndex != 0 && series.EMB.Count == 0)
                        {
                            pointMode = 1;
                        }

                        RenderingDefinitions.PointFloat[] lowPoints;
                        int[] pointColors;
                        // KGC returns the high points directly and fills the low points and the
                        // per-point ARGB colors through out parameters.
                        RenderingDefinitions.PointFloat[] highPoints = series.KGC(xMin, xMax, KS, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, dataSetIndex, xReference, pointMode, out lowPoints, drawOffset, out pointColors);
                        bool pointCountChanged = series.OLB != previousPointCount;

                        if (pointCountChanged || series.VMB)
                        {
                            // Recomputes the shift from the point positions only in Scrolling mode
                            // and only when the line pass did not already set it. The same
                            // earlier-pixel minus stored-pixel rule applies, with rounding by BHD.
                            if (axisX.VK && previousFirstX != double.MinValue && !shiftCalculated && axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
                            {
                                shift = axisX.IPC(previousPointX, false) - previousPointPixel;
                                if (series.m_bScrollModeShiftPixelRounding)
                                {
                                    shift = BHD(series, shift);
                                }
                            }

                            // If KGC returns no high points, no point draw data is built at all,
                            // including the low points.
                            if (highPoints != null)
                            {
                                // Bitmap point textures are created lazily, when the style's OM
                                // handle is negative or reported as disposed, and then reused on
                                // later rebuilds.
                                if (series.m_bPointsVisibleHigh && series.m_pointStyleHigh != null && series.m_pointStyleHigh.m_enumShape == Shape.Bitmap)
                                {
                                    if (series.m_pointStyleHigh.OM < 0 || m_rd.IsTextureDisposed(series.m_pointStyleHigh.OM))
                                    {
                                        series.m_pointStyleHigh.OM = m_rd.CreateTexture(series.m_pointStyleHigh.m_bitmapImage, series.m_pointStyleHigh.m_btBitmapAlphaLevel, false);
                                    }
                                }
                                if (series.m_bPointsVisibleLow && series.m_pointStyleLow != null && series.m_pointStyleLow.m_enumShape == Shape.Bitmap)
                                {
                                    if (series.m_pointStyleLow.OM < 0 || m_rd.IsTextureDisposed(series.m_pointStyleLow.OM))
                                    {
                                        series.m_pointStyleLow.OM = m_rd.CreateTexture(series.m_pointStyleLow.m_bitmapImage, series.m_pointStyleLow.m_btBitmapAlphaLevel, false);
                                    }
                                }

                                RenderingDefinitions.PointColoringTarget coloringTarget = ((global::A.LG)series).QGC;
                                // Low points are suppressed for AreaSeries even when the low point
                                // flag is on; the high style depends only on its own flag.
                                PointShapeStyle lowStyle = series.m_bPointsVisibleLow && !(series is AreaSeries) ? series.m_pointStyleLow : null;
                                PointShapeStyle highStyle = series.m_bPointsVisibleHigh ? series.m_pointStyleHigh : null;

                                if (series.IsHighlighted())
                                {
                                    // The highlighted path creates temporary point styles that are
                                    // 2 pixels wider and taller, with their three colors blended
                                    // 50% toward the highlight color. It collects the color arrays
                                    // in a WD object, and the temporaries are disposed after their
                                    // draw data is built.
                                    WD colorData = new WD();
                                    series.HB = true;

                                    System.Drawing.Color highlightColor = DefaultColors.K;
                                    if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                                    {
                                        IS++;
                                        highlightColor = UR;
                                    }

                                    PointShapeStyle highlightHigh = null;
                                    if (highStyle != null)
                                    {
                                        highlightHigh = new PointShapeStyle(null, highStyle.m_enumShape,
                                            ExtensionsClass.CalculateGradient2(highStyle.m_color1, highlightColor, 50d),
                                            ExtensionsClass.CalculateGradient2(highStyle.m_color2, highlightColor, 50d),
                                            ExtensionsClass.CalculateGradient2(highStyle.m_color3, highlightColor, 50d),
                                            highStyle.BorderColor, highStyle.m_fWidth + 2f, highStyle.m_fHeight + 2f, highStyle.m_fBorderWidth,
                                            highStyle.m_fAngle, highStyle.m_fBodyThickness, highStyle.m_enumGradientFill,
                                            highStyle.m_enumLinearGradientDirection, null);
                                    }

                                    // colorData.A and colorData.C are both set to pointColors.
                                    // When a coloring target is set, XD.F runs once for each point
                                    // index via Parallel.For, with A.RL.I as the parallel options.
                                    colorData.A = pointColors;
                                    if (coloringTarget != RenderingDefinitions.PointColoringTarget.None)
                                    {
                                        XD highColoring = new XD();
                                        highColoring.A = colorData;
                                        highColoring.C = highlightColor.ToArgb();
                                        Parallel.For(0, pointColors.Length, global::A.RL.I, new Action<int>(highColoring.F));
                                    }

                                    if (highlightHigh != null)
                                    {
                                        highlightHigh.CIB = false;
                                        if (highStyle.m_bitmapImage != null)
                                        {
                                            // The temporary style gets its own clone of the bitmap
                                            // instead of sharing the original style's image
                                            // object.
                                            highlightHigh.m_bitmapImage = (System.Drawing.Image)highStyle.m_bitmapImage.Clone();
                                        }
                                        highlightHigh.AIB = highStyle.AIB;
                                        highlightHigh.BIB = highStyle.BIB;
                                        // The texture handle OM is copied as is, so the
                                        // highlighted style reuses the texture created above
                                        // instead of creating a new one.
                                        highlightHigh.OM = highStyle.OM;
                                        highlightHigh.m_colorBitmapImageTint = ExtensionsClass.CalculateGradient(highStyle.m_colorBitmapImageTint, highlightColor, 50d);
                                    }
                                    colorData.C = pointColors;

                                    PointShapeStyle highlightLow = null;
                                    if (lowStyle != null)
                                    {
                                        highlightLow = new PointShapeStyle(null, lowStyle.m_enumShape,
                                            ExtensionsClass.CalculateGradient2(lowStyle.m_color1, highlightColor, 50d),
                                            ExtensionsClass.CalculateGradient2(lowStyle.m_color2, highlightColor, 50d),
                                            ExtensionsClass.CalculateGradient2(lowStyle.m_color3, highlightColor, 50d),
                                            lowStyle.BorderColor, lowStyle.m_fWidth + 2f, lowStyle.m_fHeight + 2f, lowStyle.m_fBorderWidth,
                                            lowStyle.m_fAngle, lowStyle.m_fBodyThickness, lowStyle.m_enumGradientFill,
                                            lowStyle.m_enumLinearGradientDirection, null);

                                        // The low-side coloring runs only when a low style exists,
                                        // using YD.F over the same pointColors length.
                                        if (coloringTarget != RenderingDefinitions.PointColoringTarget.None)
                                        {
                                            YD lowColoring = new YD();
                                            lowColoring.A = colorData;
                                            lowColoring.C = highlightColor.ToArgb();
                                            Parallel.For(0, pointColors.Length, global::A.RL.I, new Action<int>(lowColoring.F));
                                        }

                                        highlightLow.CIB = false;
                                        if (lowStyle.m_bitmapImage != null)
                                        {
                                            highlightLow.m_bitmapImage = (System.Drawing.Image)lowStyle.m_bitmapImage.Clone();
                                        }
                                        highlightLow.AIB = lowStyle.AIB;
                                        highlightLow.BIB = lowStyle.BIB;
                                        highlightLow.OM = lowStyle.OM;
                                        highlightLow.m_colorBitmapImageTint = ExtensionsClass.CalculateGradient(lowStyle.m_colorBitmapImageTint, highlightColor, 50d);
                                    }

                                    // Low point data is built before high. Data set 0 puts it into
                                    // the INB and KNB buffer slots, and appended data goes to the
                                    // JNB and LNB lists. The fourth argument is the inverse of
                                    // m_bMouseInteraction.
                                    if (highlightLow != null)
                                    {
                                        DrawData lowDrawData = null;
                                        m_rd.MakeShapeListDrawData(ref lowDrawData, lowPoints, ExtensionsClass.YC(highlightLow), !series.m_bMouseInteraction, false, colorData.A, coloringTarget);
                                        if (dataSetIndex == 0)
                                        {
                                            series.INB[bufferIndex].H(lowDrawData);
                                        }
                                        else
                                        {
                                            series.JNB.Add(lowDrawData);
                                        }
                                    }
                                    if (highlightHigh != null)
                                    {
                                        DrawData highDrawData = null;
                                        m_rd.MakeShapeListDrawData(ref highDrawData, highPoints, ExtensionsClass.YC(highlightHigh), !series.m_bMouseInteraction, false, colorData.C, coloringTarget);
                                        if (dataSetIndex == 0)
                                        {
                                            series.KNB[bufferIndex].H(highDrawData);
                                        }
                                        else
                                        {
                                            series.LNB.Add(highDrawData);
                                        }
                                    }

                                    if (highlightLow != null)
                                    {
                                        highlightLow.Dispose();
                                    }
                                    if (highlightHigh != null)
                                    {
                                        highlightHigh.Dispose();
                                    }
                                }
                                else
                                {
                                    // The normal path passes the series' own styles and the
                                    // pointColors array straight from KGC, without any temporary
                                    // copies.
                                    series.HB = false;

                                    if (lowStyle != null)
                                    {
                                        DrawData lowDrawData = null;
                                        m_rd.MakeShapeListDrawData(ref lowDrawData, lowPoints, ExtensionsClass.YC(lowStyle), !series.m_bMouseInteraction, false, pointColors, coloringTarget);
                                        if (dataSetIndex == 0)
                                        {
                                            series.INB[bufferIndex].H(lowDrawData);
                                        }
                                        else
                                        {
                                            series.JNB.Add(lowDrawData);
                                        }
                                    }
                                    if (highStyle != null)
                                    {
                                        DrawData highDrawData = null;
                                        m_rd.MakeShapeListDrawData(ref highDrawData, highPoints, ExtensionsClass.YC(highStyle), !series.m_bMouseInteraction, false, pointColors, coloringTarget);
                                        if (dataSetIndex == 0)
                                        {
                                            series.KNB[bufferIndex].H(highDrawData);
                                        }
                                        else
                                        {
                                            series.LNB.Add(highDrawData);
                                        }
                                    }
                                }
                            }
                        }
                        else if (axisX.VK)
                        {
                            // Restores the earlier point pixel when the points were not
                            // regenerated, mirroring the HMB restore in the segment loop.
                            series.IMB = previousPointPixel;
                        }
                    }
                }
            }
            else if (axisX.VK)
            {
                // With nothing to rebuild, a scrolling axis only moves the existing data. shift is
                // the pixel of last call's VisibleXMin minus the pixel of the new xMin. Example:
                // 50 − 40 = 10. The unrounded value is added to HMB before BHD rounds the shift.
                if (axisX.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    shift = axisX.IPC(series.m_stat.VisibleXMin, false) - axisX.IPC(xMin, false);
                    series.HMB += shift;
                    if (series.m_bScrollModeShiftPixelRounding)
                    {
                        shift = BHD(series, shift);
                    }
                }
                // shiftOnly is set for any VK axis, whether or not the scroll mode produced a
                // non-zero shift.
                shiftOnly = true;
            }

            // VisibleXMin is stored for the next call's shift-only calculation. QNB receives the
            // shift-only flag, and RNB and SNB both receive the same final shift.
            series.m_stat.VisibleXMin = xMin;
            series.QNB = shiftOnly;
            series.RNB = shift;
            series.SNB = shift;
        }

        /// <summary>
        /// Does nothing unless a renderer exists and RU equals GD.C. It saves the current clip into
        /// m_rectOldClipForPersistence for EndPersistentLayer to restore, then sets an empty clip.
        /// Layer types other than the two handled here get only the clip change.
        /// </summary>
        internal void BeginPersistentLayer(PersistentSeriesRenderingLayerBase layer)
        {
            if (m_rd == null || RU != GD.C)
            {
                return;
            }

            m_rectOldClipForPersistence = m_rd.GetClipRect();
            m_rd.SetClipRect(RectangleF.Empty);

            if (layer is PersistentSeriesRenderingLayer)
            {
                BeginPersistentSeriesLayer((PersistentSeriesRenderingLayer)layer);
            }
            else if (layer is PersistentSeriesRenderingIntensityLayer)
            {
                BeginPersistentIntensityLayer((PersistentSeriesRenderingIntensityLayer)layer);
            }
        }

        internal void BeginPersistentSeriesLayer(PersistentSeriesRenderingLayer layer)
        {
            // The layer texture is recreated through OKE before the device check, so a layer with
            // a missing or disposed texture gets a new one even when the method then returns.
            if (layer.OM < 0 || m_rd.IsTextureDisposed(layer.OM))
            {
                layer.OKE();
            }

            if (!m_rd.IsValidDevice())
            {
                return;
            }

            // FCC keeps the render target that was active before this layer, unless it already
            // holds a live handle, and EndPersistentLayer switches back to it.
            if (layer.FCC < 0 || m_rd.IsTextureDisposed(layer.FCC))
            {
                layer.FCC = m_rd.GetRenderTarget();
            }
            m_rd.SetRenderTarget(0, ref layer.OM, false);
            // When NV equals 9, a drawing frame is started here and ended in EndPersistentLayer.
            if (NV == 9)
            {
                m_rd.StartDrawingFrame(false);
            }

            bool cleared = false;
            // A pending clear empties the layer once and resets the flag. The cleared flag keeps
            // the branches below from clearing a second time.
            if (layer.m_bClearPending)
            {
                m_rd.Clear(layer.m_clearColor, 0f, 0);
                layer.m_bClearPending = false;
                cleared = true;
            }

            // A pending alpha multiply redraws the saved m_oldTexture through the AlphaFactor
            // effect with m_fAlphaFactor, with blending turned off so the pixels are replaced
            // rather than mixed. If the effect fails to load, the method returns with the flag
            // still set, so the step is tried again on the next Begin.
            if (layer.m_bAlphaMultiplyPending)
            {
                if (!cleared)
                {
                    m_rd.Clear(layer.m_clearColor, 0f, 0);
                }
                int width = layer.m_iWidth;
                int height = layer.m_iHeight;

                m_rd.CurrentEffectSet(m_rd.LoadEffect(RenderingDefinitions.EffectFlags.AlphaFactor, null));
                if (!m_rd.CurrentEffectLoaded())
                {
                    return;
                }
                m_rd.CurrentEffectSetTechnique(global::A.DM.C(28096));
                m_rd.CurrentEffectBegin();
                m_rd.CurrentEffectSetValue(global::A.DM.C(28123), layer.m_fAlphaFactor);
                m_rd.CurrentEffectCommitChanges();
                m_rd.CurrentEffectBeginPass(0);

                m_rd.SetRenderState(RenderingDefinitions.RenderState.AlphaBlendEnable, false);
                // When NV equals 9 the texture is drawn to width − 1 and height − 1; otherwise the
                // full width and height are used. The same rule appears in each DrawTexture call
                // in this file.
                if (NV == 9)
                {
                    m_rd.DrawTexture(layer.m_oldTexture, 0, 0, width - 1, height - 1);
                }
                else
                {
                    m_rd.DrawTexture(layer.m_oldTexture, 0, 0, width, height);
                }
                m_rd.SetRenderState(RenderingDefinitions.RenderState.AlphaBlendEnable, true);

                m_rd.CurrentEffectEndPass();
                m_rd.CurrentEffectEnd();

                // Returns right after the alpha step, so the stencil clear at the end of the
                // method is skipped in this case.
                layer.m_bAlphaMultiplyPending = false;
                return;
            }

            // After a texture was recreated, the old content is copied into the new texture
            // unblended. The flag is cleared so this happens only once.
            if (layer.m_bTextureRecreatingCloneFromOldTexture)
            {
                if (!cleared)
                {
                    m_rd.Clear(layer.m_clearColor, 0f, 0);
                }
                m_rd.SetRenderState(RenderingDefinitions.RenderState.AlphaBlendEnable, false);
                int width = layer.m_iWidth;
                int height = layer.m_iHeight;
                if (NV == 9)
                {
                    m_rd.DrawTexture(layer.m_oldTexture, 0, 0, width - 1, height - 1);
                }
                else
                {
                    m_rd.DrawTexture(layer.m_oldTexture, 0, 0, width, height);
                }
                m_rd.SetRenderState(RenderingDefinitions.RenderState.AlphaBlendEnable, true);
                layer.m_bTextureRecreatingCloneFromOldTexture = false;
                return;
            }

            // Without any pending step, only the stencil is cleared. The full Clear is not called,
            // so color drawn in earlier frames stays in the layer.
            if (!cleared)
            {
                m_rd.ClearStencil(System.Drawing.Color.Transparent, 0);
            }
        }

        internal void BeginPersistentIntensityLayer(PersistentSeriesRenderingIntensityLayer layer)
        {
            // A missing or disposed history texture (OM) causes a layer Clear with ICC turned
            // false for the duration, then restored to true.
            if (layer.OM < 0 || m_rd.IsTextureDisposed(layer.OM))
            {
                layer.ICC = false;
                layer.Clear();
                layer.ICC = true;
            }

            // GCC must match the chart size KS by JS. A live texture of the wrong size is released
            // through ExtensionsClass.CC, and the next check creates a new one at the current
            // size.
            if (layer.GCC >= 0 && !m_rd.IsTextureDisposed(layer.GCC) && !m_rd.TextureSizeMatch(layer.GCC, KS, JS))
            {
                ExtensionsClass.CC(this, ref layer.GCC);
            }
            if (layer.GCC == -1 || m_rd.IsTextureDisposed(layer.GCC))
            {
                layer.GCC = m_rd.CreateRenderTargetTexture(KS, JS);
            }
            if (layer.FCC == -1 || m_rd.IsTextureDisposed(layer.FCC))
            {
                layer.FCC = m_rd.GetRenderTarget();
            }

            m_rd.SetRenderTarget(0, ref layer.GCC, false);
            // The frame mode is stored on the layer because EndPersistentLayer reads this flag,
            // not NV, to decide whether to end the scene.
            layer.m_bUseBeginSceneEndScene = NV == 9;
            if (layer.m_bUseBeginSceneEndScene)
            {
                m_rd.StartDrawingFrame(false);
            }
            // GCC is cleared on every Begin, so it holds only what is drawn between this call and
            // EndPersistentLayer.
            m_rd.Clear(layer.m_clearColor, 0f, 0);
        }

        /// <summary>
        /// The guard also requires a valid device. For an intensity layer, the frame drawn into GCC
        /// is combined with the history texture OM into HCC, and the two handles are then swapped.
        /// Every path that passes the guard puts back FCC and the clip saved by
        /// BeginPersistentLayer.
        /// </summary>
        internal void EndPersistentLayer(PersistentSeriesRenderingLayerBase layer)
        {
            if (m_rd == null || !m_rd.IsValidDevice() || RU != GD.C)
            {
                return;
            }

            PersistentSeriesRenderingIntensityLayer intensityLayer = layer as PersistentSeriesRenderingIntensityLayer;
            if (intensityLayer != null)
            {
                int width = KS;
                int height = JS;

                if (intensityLayer.m_bUseBeginSceneEndScene)
                {
                    m_rd.EndScene();
                }

                // HCC gets the same size check as GCC in Begin: a live texture whose size differs
                // from KS by JS is released, then recreated at the current size.
                if (intensityLayer.HCC >= 0 && !m_rd.IsTextureDisposed(intensityLayer.HCC) && !m_rd.TextureSizeMatch(intensityLayer.HCC, KS, JS))
                {
                    ExtensionsClass.CC(this, ref intensityLayer.HCC);
                }
                if (intensityLayer.HCC < 0 || m_rd.IsTextureDisposed(intensityLayer.HCC))
                {
                    intensityLayer.HCC = m_rd.CreateRenderTargetTexture(KS, JS);
                }

                // If the palette effect fails to load, the merge and the swap are skipped. Only
                // the saved target FCC and the clip are restored, and FCC is released under the same condition as at the end
                // of this method.
                if (intensityLayer.m_bUseEncodeEffect)
                {
                    int paletteParameter = XGD();
                    m_rd.CurrentEffectSet(m_rd.LoadEffect(RenderingDefinitions.EffectFlags.IntensityPalette, new int[] { paletteParameter }));
                    if (!m_rd.CurrentEffectLoaded())
                    {
                        m_rd.SetRenderTarget(0, ref layer.FCC, false);
                        if (!m_rd.UseAuxSurface() && !m_rd.UseSaveSurface() && layer.FCC >= 0 && NV == 9)
                        {
                            ExtensionsClass.CC(this, ref layer.FCC);
                        }
                        m_rd.SetClipRect(m_rectOldClipForPersistence);
                        return;
                    }

                    m_rd.SetRenderTarget(0, ref intensityLayer.HCC, false);
                    if (intensityLayer.m_bUseBeginSceneEndScene)
                    {
                        m_rd.StartDrawingFrame(false);
                    }
                    m_rd.Clear(layer.m_clearColor, 0f, 0);

                    m_rd.CurrentEffectSetTexture(global::A.DM.C(30982), intensityLayer.OM);
                    m_rd.CurrentEffectSetTexture(global::A.DM.C(31007), intensityLayer.GCC);
                    m_rd.CurrentEffectSetTechnique(global::A.DM.C(31034));
                    m_rd.CurrentEffectSetValue(global::A.DM.C(31085), (float)intensityLayer.m_dHistoryIntensityFactor);

                    // HTB must hold at least one palette step, since its last entry supplies the
                    // maximum. Example: m_dNewTraceIntensity 150 and palette maximum 100 gives
                    // 1.5, which is clamped to 1. If the palette range is zero, the raw value is
                    // only clamped to 0..1.
                    double paletteMax = intensityLayer.m_palette.HTB[intensityLayer.m_palette.HTB.Count - 1].m_dMaxValue;
                    double paletteMin = intensityLayer.m_palette.m_dMinValue;
                    double newTraceIntensity = intensityLayer.m_dNewTraceIntensity;
                    if (paletteMax - paletteMin != 0d)
                    {
                        newTraceIntensity = intensityLayer.m_dNewTraceIntensity / paletteMax;
                    }
                    if (newTraceIntensity > 1d)
                    {
                        newTraceIntensity = 1d;
                    }
                    if (newTraceIntensity < 0d)
                    {
                        newTraceIntensity = 0d;
                    }
                    m_rd.CurrentEffectSetValue(global::A.DM.C(31150), (float)newTraceIntensity);
                    m_rd.CurrentEffectCommitChanges();
                    m_rd.CurrentEffectBegin();
                    m_rd.CurrentEffectBeginPass(0);
                }
                else
                {
                    // Without the encode effect, HCC is cleared and receives a plain copy of OM
                    // below.
                    m_rd.SetRenderTarget(0, ref intensityLayer.HCC, false);
                    if (intensityLayer.m_bUseBeginSceneEndScene)
                    {
                        m_rd.StartDrawingFrame(false);
                    }
                    m_rd.Clear(layer.m_clearColor, 0f, 0);
                }

                // The draw reads the layer's OM texture into HCC; when the effect is active, it
                // applies the values set above during this draw.
                if (NV == 9)
                {
                    m_rd.DrawTexture(layer.OM, 0, 0, width - 1, height - 1);
                }
                else
                {
                    m_rd.DrawTexture(layer.OM, 0, 0, width, height);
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

                // After the swap, OM holds the merged result for the next frame, and the old
                // history texture becomes HCC, which is reused as the next target if its size
                // still matches.
                int previousTexture = intensityLayer.OM;
                intensityLayer.OM = intensityLayer.HCC;
                intensityLayer.HCC = previousTexture;
            }
            else if (NV == 9)
            {
                m_rd.EndScene();
            }

            m_rd.SetRenderTarget(0, ref layer.FCC, false);
            // The saved target FCC is released here only when NV equals 9, neither the aux nor the
            // save surface is used, and the handle is non-negative.
            if (NV == 9 && !m_rd.UseAuxSurface() && !m_rd.UseSaveSurface() && layer.FCC >= 0)
            {
                ExtensionsClass.CC(this, ref layer.FCC);
            }
            // The clip saved by BeginPersistentLayer is restored, so End must follow a Begin on
            // the same chart, or the field holds a clip from an earlier pair.
            m_rd.SetClipRect(m_rectOldClipForPersistence);
        }

        /// <summary>
        /// Returns without work when there is no renderer, RU differs from GD.C, or no X axis is
        /// given. Otherwise it splits the series by whether they derive from HighLowSeriesBase,
        /// keeping their list order. Each group goes through its own two calls with the axis
        /// minimum and maximum. Only the non-high-low group also receives the value of GPC(0).
        /// </summary>
        internal void BuildPersistentLayerDrawData(List<PointLineSeriesBase> seriesList, AxisX axisX)
        {
            if (m_rd == null || RU != GD.C || axisX == null)
            {
                return;
            }

            List<HighLowSeriesBase> highLowSeries = new List<HighLowSeriesBase>();
            List<PointLineSeriesBase> otherSeries = new List<PointLineSeriesBase>();
            foreach (PointLineSeriesBase series in seriesList)
            {
                HighLowSeriesBase highLow = series as HighLowSeriesBase;
                if (highLow != null)
                {
                    highLowSeries.Add(highLow);
                }
                else
                {
                    otherSeries.Add(series);
                }
            }

            if (highLowSeries.Count > 0)
            {
                KGD(highLowSeries, 1, axisX.m_dMinimum, 0, axisX.m_dMinimum, axisX.m_dMaximum);
                QGD(highLowSeries, 0, axisX, axisX.m_dMinimum, axisX.m_dMaximum, true, 1);
            }

            if (otherSeries.Count > 0)
            {
                bool axisFlag = axisX.GPC(0);
                HGD(otherSeries, 1, axisX.m_dMinimum, 0, axisX.m_dMinimum, axisX.m_dMaximum, axisFlag);
                MGD(otherSeries, 0, axisX, axisX.m_dMinimum, axisX.m_dMaximum, true, 1, -1);
            }
        }
    }
}
