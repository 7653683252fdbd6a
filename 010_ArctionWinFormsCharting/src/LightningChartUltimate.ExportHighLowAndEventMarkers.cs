/*
 * Draws high-low series and the event markers attached to series in the XY view, and sends
 * bar-series drawing to a routine chosen by orientation. VAD goes through the high-low series of
 * one X axis. For each series it builds area, reversed-area, line and point primitives from the
 * series' column sets and works out a clip rectangle from the stack segment and the scale-break
 * segment. It then draws fills (through WAD when a custom fill flag is set), lines and points, and
 * last calls UAD for that series' event markers. UAD takes markers from point-line or stock
 * series, places each one through KHE, and collects their texts into clipped and unclipped lists
 * that are drawn after the loop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.EventMarkers;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;

using A;

namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode
    {
        /// <summary>
        /// Draws the event markers of one series for the given X range and pass. It first checks or
        /// repairs the series' axis links. Next it picks a marker list and a resolver by series
        /// type and places each marker with KHE. It then draws each marker through PAD and queues
        /// its texts, which are drawn in two batches after the loop, one for each clip setting.
        /// Flags raised by KHE become at most one information message each per call.
        /// </summary>
        private void UAD(double minX, double maxX, Arction.WinForms.Charting.SeriesXY.SeriesBaseXY series, int pass)
        {
            // When PAE reports false for this view, YEC is called with the view before the axis
            // checks below.
            if (!series.PAE(m_viewXY))
            {
                series.YEC(m_viewXY);
            }
            // RND and SND failures stop the whole render with a ChartException, unlike the
            // missing-reference case below, which returns without any message.
            if (!m_viewXY.RND(series))
            {
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(29357));
            }
            if (!m_viewXY.SND(series))
            {
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(29509));
            }
            // A series with no EP or DP draws no markers and raises no message.
            if (series.EP == null || series.DP == null)
            {
                return;
            }
            float segmentTop;
            float segmentHeight;
            // Segment top and height are read once here and passed unchanged to every KHE call.
            series.EP.GetGraphSegmentTopAndHeight(out segmentTop,out segmentHeight);
            // Only KHE sets these two flags, through ref. However many markers set one, it yields
            // a single information message at the end.
            bool invalidResolverData = false;
            bool notTrackable = false;
            // Texts are split by each marker's m_bClipInsideGraph setting, so each list can be
            // drawn under one GN.YB rectangle.
            List<BatchTextDrawItem> unclippedTexts = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> clippedTexts = new List<BatchTextDrawItem>();
            // Starts as an empty list, so series types other than point-line or stock series reach
            // no drawing.
            IList<SeriesEventMarker> markers = new List<SeriesEventMarker>();
            // Stays null for point-line series that are neither high-low nor progressive
            // single-line, and KHE receives it as is.
            OC resolver = null;
            bool seriesFlag = false;
            Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase pointLineSeries;
            // Point-line series supply markers, an optional resolver and the VIB flag. Stock
            // series supply markers and a resolver only, leaving seriesFlag false.
            if (series is Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase)
            {
                pointLineSeries = series as Arction.WinForms.Charting.SeriesXY.PointLineSeriesBase;
                if (pointLineSeries.m_listSeriesEventMarkers != null)
                {
                    IList<SeriesEventMarker> markerList;
                    markerList = pointLineSeries.m_listSeriesEventMarkers;
                    markers = markerList ?? global::A.FB<SeriesEventMarker>.A ;
                }
                // High-low is tested before progressive single-line, so the high-low GYD is used
                // if a series matches both.
                if (series is Arction.WinForms.Charting.SeriesXY.HighLowSeriesBase)
                {
                    resolver = new OC((series as Arction.WinForms.Charting.SeriesXY.HighLowSeriesBase).GYD);
                }
                else if (series is Arction.WinForms.Charting.SeriesXY.ProgressiveSingleLineSeriesBase)
                {
                    resolver = new OC((series as Arction.WinForms.Charting.SeriesXY.ProgressiveSingleLineSeriesBase).GYD);
                }
                seriesFlag = pointLineSeries.VIB;
            }
            else if (series is Arction.WinForms.Charting.SeriesXY.StockSeries)
            {
                Arction.WinForms.Charting.SeriesXY.StockSeries stockSeries;
                stockSeries = series as Arction.WinForms.Charting.SeriesXY.StockSeries;
                if (stockSeries.m_listSeriesEventMarkers != null)
                {
                    IList<SeriesEventMarker> markerList;
                    markerList = stockSeries.m_listSeriesEventMarkers;
                    markers = markerList ?? global::A.FB<SeriesEventMarker>.A ;
                }
                resolver = new OC(stockSeries.GYD);
            }
            // All layout work and both messages are skipped when there are no markers.
            if (markers.Count > 0)
            {
                RectangleF graphClip;
                // graphClip is reused for every clipped marker and again for the clipped text
                // batch.
                graphClip = GN.XB();
                int graphWidth;
                // Plot width is the control width au minus GM and IM. For example, au 800, GM 60
                // and IM 20 give 740, spanning graphLeft 60 to graphRight 780.
                graphWidth = au - GM - IM;
                float graphLeft;
                graphLeft = GM;
                float graphRight;
                graphRight = au - IM;
                Arction.WinForms.Charting.Axes.AxisX axisX;
                axisX = null;
                double axisMinimum;
                axisMinimum = 0;
                double axisMaximum;
                axisMaximum = 0;
                double axisScale;
                axisScale = 0;
                // axisX is still null and DP was checked non-null above, so ZQC runs on every path
                // that reaches here. It fills axisX, the axis range and the scale, and may adjust
                // the width and edges for this pass.
                if (series.DP != axisX)
                {
                    ZQC(series, minX, maxX, pass, ref graphWidth, ref graphLeft, ref graphRight, out axisX, ref axisMinimum, ref axisMaximum, out axisScale);
                }
                foreach (SeriesEventMarker marker in markers)
                {
                    bool hasSecondPosition;
                    hasSecondPosition = false;
                    if (marker != null)
                    {
                        marker.YEC(series);
                    }
                    float markerX;
                    float markerY;
                    float markerY2;
                    // KHE returns false for a marker that is not drawn. When it returns true it
                    // gives the pixel position, plus a second Y at the same X when
                    // hasSecondPosition is set.
                    if (marker.KHE(resolver, m_viewXY, series, axisX, minX, maxX, pass, 1, graphWidth, graphLeft, graphRight, segmentTop, segmentHeight, axisScale, axisMinimum, axisMaximum, seriesFlag, ref invalidResolverData, ref notTrackable, out hasSecondPosition, out markerX, out markerY, out markerY2))
                    {
                        // Unclipped markers are drawn after GN.YB gets an empty rectangle and
                        // clipped ones after it gets graphClip. GN.YB is set again for every
                        // marker because the two kinds can alternate within the list.
                        if (!(marker.m_bClipInsideGraph))
                        {
                            GN.YB(RectangleF.Empty);
                            this.PAD<SeriesMarkerPointShapeStyle>(markerX, markerY, marker, pass, ref unclippedTexts);
                            // The second point reuses markerX with markerY2 and the same marker
                            // settings and text list.
                            if (hasSecondPosition)
                            {
                                this.PAD<SeriesMarkerPointShapeStyle>(markerX, markerY2, marker, pass, ref unclippedTexts);
                            }
                        }
                        else
                        {
                            GN.YB(graphClip);
                            this.PAD<SeriesMarkerPointShapeStyle>(markerX, markerY, marker, pass, ref clippedTexts);
                            if (hasSecondPosition)
                            {
                                this.PAD<SeriesMarkerPointShapeStyle>(markerX, markerY2, marker, pass, ref clippedTexts);
                            }
                        }
                    }
                }
                // Texts are drawn in bulk after all marker shapes, each batch under the GN.YB
                // rectangle that matches its list.
                if (0 < unclippedTexts.Count)
                {
                    GN.YB(RectangleF.Empty);
                    GN.WB(unclippedTexts);
                }
                if (clippedTexts.Count > 0)
                {
                    GN.YB(graphClip);
                    GN.WB(clippedTexts);
                }
                // Both information messages carry an empty final argument and are raised only
                // after the whole marker loop.
                if (invalidResolverData)
                {
                    GJC(MessageSeverity.Information, MessageType.InvalidSeriesResolverDataWithSeriesEventMarker, this, global::A.HM.C(28269), "");
                }
                if (notTrackable)
                {
                    GJC(MessageSeverity.Information, MessageType.SeriesIsNotTrackable, this, global::A.HM.C(28741), "");
                }
            }
        }

        /// <summary>
        /// Draws every high-low series bound to axisX for the given X range, pass and resolution.
        /// For each qualifying series it builds primitives from CYD column sets, restores the
        /// series fields it changed and works out a clip rectangle. It then draws in a fixed order:
        /// normal areas, reversed areas, the mask, low/high lines, points, and finally the series'
        /// event markers through UAD.
        /// </summary>
        private void VAD(Arction.WinForms.Charting.Axes.AxisX axisX, double minX, double maxX, int pass, double resolution, int index, bool includeHidden)
        {
            // Without GN nothing is drawn, and the clip reset at the end is skipped as well.
            if (GN == null)
            {
                return;
            }
            IList<Arction.WinForms.Charting.SeriesXY.HighLowSeriesBase> seriesList;
            seriesList = m_viewXY.GetHighLowSeriesOfAxisX(axisX);
            if (seriesList.Count <= 0)
            {
                return;
            }
            RectangleF graphArea;
            // Pass 0 uses axisX.MYB as the graph area, and any other pass uses axisX.NYB.
            if (pass == 0)
            {
                graphArea = axisX.MYB;
            }
            else
            {
                graphArea = axisX.NYB;
            }
            YAxesLayout yLayout;
            // Without an axis layout object, the series are handled as Layered.
            yLayout = YAxesLayout.Layered;
            if (m_viewXY.m_axisLayout != null)
            {
                yLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
            }
            foreach (Arction.WinForms.Charting.SeriesXY.HighLowSeriesBase series in seriesList)
            {
                if (series != null)
                {
                    series.YEC(m_viewXY);
                }
                // Hidden series are drawn only when includeHidden is true. A series with JIB set
                // or without EP is skipped entirely, its event markers included.
                if (series.m_bVisible || includeHidden)
                {
                    if (series.EP != null && (!(series.JIB)))
                    {
                        if (!series.PAE(m_viewXY))
                        {
                            series.YEC(m_viewXY);
                        }
                        if (!m_viewXY.RND(series))
                        {
                            throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(29661));
                        }
                        if (!m_viewXY.SND(series))
                        {
                            throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.HM.C(29788));
                        }
                        int yAxisIndex;
                        // yAxisIndex only decides whether the series is drawn. Layered forces it
                        // to 0, so every series passes, while other layouts skip a series whose EP
                        // is not in m_listYAxes (IndexOf gives -1).
                        yAxisIndex = m_viewXY.m_listYAxes != null ? m_viewXY.m_listYAxes.IndexOf(series.EP) : -1;
                        if (yLayout == YAxesLayout.Layered)
                        {
                            yAxisIndex = 0;
                        }
                        if (yAxisIndex >= 0)
                        {
                            bool reversed;
                            // DP's m_bReversed is passed to GN.FC together with both fill colors.
                            reversed = series.DP.m_bReversed;
                            List<A.CL> areas;
                            areas = new List<A.CL>();
                            List<A.CL> reversedAreas;
                            reversedAreas = new List<A.CL>();
                            List<A.CL> firstLines;
                            firstLines = new List<A.CL>();
                            List<A.CL> secondLines;
                            secondLines = new List<A.CL>();
                            List<A.CL> lowPoints;
                            lowPoints = new List<A.CL>();
                            List<A.CL> highPoints;
                            highPoints = new List<A.CL>();
                            float segmentTop;
                            float segmentHeight;
                            RectangleF clipArea;
                            List<HighLowSeriesBase.JI> columnSets;
                            // As the line series' GDI drawing does, the solves start from the range start here
                            // (YHB and BIB -1, from minX), and the engine drawing's places (YHB, SIB; BIB, XHB) are put back after them.
                            int lineIndexBackup = series.YHB;
                            int pointIndexBackup = series.BIB;
                            double lineXBackup = series.SIB;
                            double pointXBackup = series.XHB;
                            series.YHB = -1;
                            series.BIB = -1;
                            series.XHB = minX;
                            // CYD builds column sets across the full control width au with the
                            // view's left and right margins. A set whose A array is null adds no
                            // areas or lines, but it still goes through the point step.
                            columnSets = series.CYD(minX, maxX, au, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, 0, resolution,1,0);
                            int setIndex;
                            for (setIndex = 0;setIndex < columnSets.Count;setIndex++)
                            {
                                Arction.RenderingDefinitions.DrawColumnForArea[] columns;
                                columns = columnSets[setIndex].A;
                                if (columns != null)
                                {
                                    List<A.CL> reversedArea;
                                    List<A.CL> area;
                                    reversedArea = null;
                                    // GN.FC returns the normal areas directly and the reversed
                                    // ones through reversedArea. It is told whether either custom
                                    // fill flag is set, and its colors come from m_fill and
                                    // m_fillReverse.
                                    area = GN.FC(columns, series.YEB, series.XEB, reversed, series.DFB||series.EFB, series.m_fill.m_color, series.m_fillReverse.m_color, out reversedArea);
                                    areas.AddRange(area);
                                    reversedAreas.AddRange(reversedArea);
                                    if (series.m_bLineVisible || series.m_bLineVisibleLow)
                                    {
                                        bool highLineVisible;
                                        bool lowLineVisible;
                                        List<A.CL> lines;
                                        highLineVisible = series.m_bLineVisible;
                                        lowLineVisible = series.m_bLineVisibleLow;
                                        // Low visibility and style come before the high ones in
                                        // the call. Slot 0 of the result goes to firstLines, slot
                                        // 1 goes to secondLines, and a null slot is left out.
                                        lines = GN.SB(columns, lowLineVisible, highLineVisible, series.m_lineStyleLow, series.m_lineStyle);
                                        if (lines[0] != null)
                                        {
                                            firstLines.Add(lines[0]);
                                        }
                                        if (lines[1] != null)
                                        {
                                            secondLines.Add(lines[1]);
                                        }
                                    }
                                }
                                // Points need a visible flag and at least one style. ZGC returns
                                // high positions directly and low positions and point indices
                                // through out parameters, and a null high array skips both lists.
                                if (series.m_bPointsVisibleHigh || series.m_bPointsVisibleLow)
                                {
                                    if (series.m_pointStyleHigh != null || series.m_pointStyleLow != null)
                                    {
                                        PointFloat[] lowPointPositions;
                                        int[] pointIndices;
                                        PointFloat[] highPointPositions;
                                        lowPointPositions = null;
                                        pointIndices = null;
                                        highPointPositions = series.ZGC(minX, maxX, au, m_viewXY.m_iMarginLeft, m_viewXY.m_iMarginRight, 0, minX,1, out lowPointPositions, 0, out pointIndices);
                                        if (highPointPositions != null)
                                        {
                                            PointShapeStyle lowPointStyle;
                                            PointShapeStyle highPointStyle;
                                            Arction.RenderingDefinitions.PointColoringTarget coloringTarget;
                                            highPointStyle = series.m_bPointsVisibleHigh ? series.m_pointStyleHigh : null;
                                            // An AreaSeries never draws low points, even with
                                            // m_bPointsVisibleLow set.
                                            if (series is AreaSeries)
                                            {
                                                lowPointStyle = null;
                                            }
                                            else
                                            {
                                                lowPointStyle = series.m_bPointsVisibleLow ? series.m_pointStyleLow : null;
                                            }
                                            coloringTarget = series != null ? ((A.RI)series).IHC : default(Arction.RenderingDefinitions.PointColoringTarget);
                                            if (lowPointStyle != null)
                                            {
                                                lowPoints.Add(GN.BC(lowPointPositions, lowPointStyle.SC(),coloringTarget, pointIndices));
                                            }
                                            if (highPointStyle != null)
                                            {
                                                highPoints.Add(GN.BC(highPointPositions, highPointStyle.SC(),coloringTarget, pointIndices));
                                            }
                                        }
                                    }
                                }
                            }
                            series.YHB = lineIndexBackup;
                            series.BIB = pointIndexBackup;
                            series.SIB = lineXBackup;
                            series.XHB = pointXBackup;
                            // The segment band is read after the solves. It is used both for the
                            // stack-segment clip and for building the mask.
                            series.EP.GetGraphSegmentTopAndHeight(out segmentTop,out segmentHeight);
                            clipArea = graphArea;
                            // The clip narrows to the series' segment band only for Stacked or
                            // Segmented layouts. For example, graphArea from 40 to 440 and a
                            // segment at top 240 with height 200 give a clip from 240 to 440.
                            if (series.m_bLimitYToStackSegment)
                            {
                                if (yLayout == YAxesLayout.Stacked || yLayout == YAxesLayout.Segmented)
                                {
                                    RectangleF segmentArea;
                                    segmentArea = new RectangleF(graphArea.Left, segmentTop, graphArea.Width, segmentHeight);
                                    segmentArea.Intersect(graphArea);
                                    clipArea = segmentArea;
                                }
                            }
                            // On pass 0 with JLE true, the scale-break segment at index OYB
                            // replaces clipArea whenever that index lies within RYB.A, discarding
                            // any stack-segment clip set above.
                            if (pass == 0)
                            {
                                if (axisX.JLE(pass))
                                {
                                    if (0 <= axisX.OYB)
                                    {
                                        if (axisX.OYB < axisX.RYB.A.Count)
                                        {
                                            FE scaleBreakSegment;
                                            RectangleF segmentRect;
                                            scaleBreakSegment = axisX.RYB.A[axisX.OYB];
                                            segmentRect = scaleBreakSegment.J;
                                            // A continuous series widens the segment by the gap of
                                            // break I, and on a reversed axis it grows leftwards.
                                            // For example, a segment at X 100 with width 300 and a
                                            // gap of 10 becomes width 310, and starts at X 90 when
                                            // reversed.
                                            if (series.m_bContinuousOverScaleBreak)
                                            {
                                                if (0 <= scaleBreakSegment.I)
                                                {
                                                    float gap;
                                                    gap = axisX.DZB[scaleBreakSegment.I].m_fGap;
                                                    segmentRect.Width += gap;
                                                    if (axisX.m_bReversed)
                                                    {
                                                        segmentRect.X -= gap;
                                                    }
                                                }
                                            }
                                            segmentRect.Intersect(graphArea);
                                            clipArea = segmentRect;
                                        }
                                    }
                                }
                            }
                            // clipArea goes to GN.YB here, again before reversed areas, and again
                            // before the mask and lines.
                            GN.YB(clipArea);
                            A.CL mask;
                            mask = null;
                            // A mask is built only when XJB is set, using the segment band read
                            // above.
                            if (series.XJB != null)
                            {
                                mask = MBD(series, minX, maxX, segmentTop, segmentHeight);
                            }
                            bool customFill;
                            // With neither EFB nor DFB set, areas are drawn directly with GN.HB.
                            // Otherwise the KB/IB/MB/LB path or the solid-brush path below is
                            // used.
                            customFill = series.EFB || series.DFB;
                            if (0 < areas.Count)
                            {
                                if (!(customFill))
                                {
                                    GN.HB(areas);
                                }
                                else
                                {
                                    // The test reduces to ZK.J != FN.A or mask == null. The KB,
                                    // XAD, MB, LB and WAD sequence runs unless ZK.J equals FN.A
                                    // and a mask exists, in which case each area gets a solid
                                    // brush instead.
                                    if (global::A.ZK.J != FN.A || (global::A.ZK.J == FN.A && mask == null))
                                    {
                                        GN.KB();
                                        XAD(areas);
                                        if (mask != null)
                                        {
                                            GN.MB(mask);
                                        }
                                        GN.LB();
                                        // false makes WAD use m_fill unless EP is reversed, in
                                        // which case it uses m_fillReverse.
                                        WAD(series, false);
                                    }
                                    else
                                    {
                                        // Each area's J is replaced with a new SolidBrush of
                                        // m_fill's color, so in this path gradients and styles
                                        // from the fill are not applied.
                                        foreach (A.CL area in areas)
                                        {
                                            area.J = new SolidBrush(series.m_fill.m_color);
                                        }
                                        GN.HB(areas);
                                    }
                                }
                            }
                            if (0 < reversedAreas.Count)
                            {
                                GN.YB(clipArea);
                                if (!(customFill))
                                {
                                    GN.HB(reversedAreas);
                                }
                                else
                                {
                                    if (global::A.ZK.J != FN.A || (global::A.ZK.J == FN.A && mask == null))
                                    {
                                        GN.KB();
                                        XAD(reversedAreas);
                                        if (mask != null)
                                        {
                                            GN.MB(mask);
                                        }
                                        GN.LB();
                                        // true makes WAD use m_fillReverse unless EP is reversed,
                                        // in which case it uses m_fill.
                                        WAD(series, true);
                                    }
                                    else
                                    {
                                        foreach (A.CL area in reversedAreas)
                                        {
                                            area.J = new SolidBrush(series.m_fillReverse.m_color);
                                        }
                                        GN.HB(reversedAreas);
                                    }
                                }
                            }
                            // GN.NB runs once after both area lists, and only when the custom-fill
                            // path was possible.
                            if (customFill)
                            {
                                GN.NB();
                            }
                            GN.YB(clipArea);
                            if (mask != null)
                            {
                                A.CL maskBackground;
                                // The mask background spans the whole control (au by at) in white.
                                // It is passed through KB, IB, MB and LB with the mask before any
                                // lines or points are drawn.
                                maskBackground = GN.VB(new RectangleF(0, 0, au, at), 0, Color.White, Color.White, 0);
                                GN.KB();
                                GN.IB(maskBackground);
                                GN.MB(mask);
                                GN.LB();
                            }
                            // Lines are issued after areas and points after lines, so each later
                            // list is drawn after the earlier ones.
                            if (0 < firstLines.Count)
                            {
                                GN.HB(firstLines);
                            }
                            if (0 < secondLines.Count)
                            {
                                GN.HB(secondLines);
                            }
                            if (series.m_bPointsVisibleLow || series.m_bPointsVisibleHigh)
                            {
                                if (0 < lowPoints.Count)
                                {
                                    GN.HB(lowPoints);
                                }
                                if (0 < highPoints.Count)
                                {
                                    GN.HB(highPoints);
                                }
                            }
                            // Each series' event markers are drawn last, after its points, with
                            // the same range and pass.
                            UAD(minX, maxX, series, pass);
                        }
                    }
                }
            }
            // After all series, GN.NB runs and GN.YB gets the full au by at rectangle again,
            // replacing the last series' clipArea.
            GN.NB();
            GN.YB(new RectangleF(0, 0, au, at));
        }

        /// <summary>
        /// Paints a custom fill into the view's ZT rectangle for one series. With m_bUseLimits the
        /// fill covers only the band between YEB and XEB, and an optional highlight fill covers all
        /// of ZT. The parts above and below the band then get m_colorExceed and m_colorDeceed,
        /// placed the other way round when EP is reversed. Without limits the fill covers all of
        /// ZT. The reversed argument flips the choice between m_fill and m_fillReverse.
        /// </summary>
        private void WAD(Arction.WinForms.Charting.SeriesXY.HighLowSeriesBase series, bool reversed)
        {
            float lowLimit;
            lowLimit = series.YEB;
            float highLimit;
            highLimit = series.XEB;
            int left;
            left = m_viewXY.ZT.Left;
            int top;
            top = m_viewXY.ZT.Top;
            int right;
            right = m_viewXY.ZT.Right;
            int bottom;
            bottom = m_viewXY.ZT.Bottom;
            Color highlightColor;
            highlightColor = series.m_colorSimpleHighlight;
            bool highlighted;
            highlighted = series.IsHighlighted();
            if (highlighted)
            {
                // Blink highlighting increments the counter ar on each call and uses the color ae.
                // Other modes keep m_colorSimpleHighlight, which is already the starting value.
                if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                {
                    ar++;
                    highlightColor = ae;
                }
                else
                {
                    highlightColor = series.m_colorSimpleHighlight;
                }
            }
            float limitTop;
            // The band starts at the smaller limit and spans their distance. For example, YEB 300
            // and XEB 120 give top 120 and height 180, whichever order the limits arrive in.
            limitTop = lowLimit < highLimit ? lowLimit : highLimit;
            float limitHeight;
            limitHeight = System.Math.Abs(lowLimit - highLimit);
            Rectangle limitRect;
            if (series.m_bUseLimits)
            {
                // Band edges are truncated to whole pixels by the int casts.
                limitRect = new Rectangle(left, (int)limitTop, right - left, (int)limitHeight);
                Fill highlightFill;
                // XOR picks the fill. EP reversed with reversed false, or EP not reversed with
                // reversed true, uses m_fillReverse; both true or both false uses m_fill.
                if (series.EP.m_bReversed ^ reversed)
                {
                    CCD(limitRect, series.m_fillReverse);
                }
                else
                {
                    CCD(limitRect, series.m_fill);
                }
                // The highlight fill is created on each call, spans all of ZT rather than just the
                // band, and is disposed right after it is drawn.
                if (highlighted)
                {
                    highlightFill = new Fill(null);
                    highlightFill.m_color = highlightColor;
                    highlightFill.m_enumStyle = RectFillStyle.ColorOnly;
                    highlightFill.m_enumGradientFillType = GradientFill.Solid;
                    CCD(m_viewXY.ZT, highlightFill);
                    highlightFill.Dispose();
                }
                // When EP is not reversed, exceed runs from top to highLimit plus half a pixel and
                // deceed from lowLimit minus half a pixel to bottom plus one. For example, top 50
                // and highLimit 120 give an exceed height of 70.5. When EP is reversed, exceed
                // runs from highLimit down to bottom and deceed from top down to lowLimit.
                if (series.EP.m_bReversed)
                {
                    GN.ZB(new RectangleF(left, highLimit - 0.5f, right - left, bottom - highLimit + 1), series.m_colorExceed);
                    GN.ZB(new RectangleF(left, top, right - left, lowLimit - top + 0.5f), series.m_colorDeceed);
                }
                else
                {
                    GN.ZB(new RectangleF(left, top, right - left, highLimit - top + 0.5f), series.m_colorExceed);
                    GN.ZB(new RectangleF(left, lowLimit - 0.5f, right - left, bottom - lowLimit + 1), series.m_colorDeceed);
                }
            }
            else
            {
                // Without limits the fill spans all of ZT. For example, left 60, top 40, right 780
                // and bottom 440 give a 720 by 400 rectangle.
                Rectangle graphRect;
                graphRect = new Rectangle(left, top, right - left, bottom - top);
                if (series.EP.m_bReversed ^ reversed)
                {
                    CCD(graphRect, series.m_fillReverse);
                }
                else
                {
                    CCD(graphRect, series.m_fill);
                }
            }
        }

        /// <summary>
        /// The three XAD overloads pass a rectangle, an area list or a single area straight to
        /// GN.IB. VAD uses the list form between GN.KB and GN.LB.
        /// </summary>
        private void XAD(Rectangle rectangle)
        {
            GN.IB(rectangle);
        }

        private void XAD(List<A.CL> areas)
        {
            GN.IB(areas);
        }

        private void XAD(A.CL area)
        {
            GN.IB(area);
        }

        /// <summary>
        /// Draws bar series for axisX within bounds, optionally for one scale-break segment. It
        /// returns at once when the bar list is null or empty, sends horizontal orientation to ZAD
        /// and vertical orientation to ABD, and draws nothing for any other orientation value.
        /// </summary>
        private void YAD(Arction.WinForms.Charting.Axes.AxisX axisX, Rectangle bounds, FE segment = null)
        {
            if (m_viewXY.m_listBarSeries == null || m_viewXY.m_listBarSeries.Count < 1)
            {
                return;
            }
            if (m_viewXY.BarViewOptions.m_orientation == BarsOrientation.Horizontal)
            {
                ZAD(axisX, bounds, segment);
                return;
            }
            if (m_viewXY.BarViewOptions.m_orientation == BarsOrientation.Vertical)
            {
                ABD(axisX, bounds, segment);
            }
        }
    }
}
