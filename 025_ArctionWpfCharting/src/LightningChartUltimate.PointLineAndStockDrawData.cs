/*
 * Builds the renderer draw data for the point-line and stock series of the XY view. For a
 * point-line series, change flags, the axis scroll mode and the axis maximum stored from the last
 * build decide whether to rebuild geometry from the series values or only shift earlier geometry
 * by a pixel distance. This is done in turn for error bars, the line and the points. Line and
 * point draw data are collected per buffer slot, ZLB and DMB for the primary X axis and AMB and
 * EMB for the secondary one. They are then combined or shifted through m_rd, and mouse hit shapes
 * are kept in step with what is drawn. Stock series are checked and then passed to FHD.
 */
namespace Arction.Wpf.Charting
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Security;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Xml.Serialization;
    using Arction.RenderingDefinitions;
    using Arction.RenderingEngine;

    public sealed partial class LightningChart
    {
        /// <summary>
        /// This method actually goes through the series content and creates the draw data.
        /// </summary>
        /// <param name="series">series for draw data</param>
        private void CreatePointLineSeriesDrawData(Arction.Wpf.Charting.SeriesXY.PointLineSeriesBase series, int iAssignXAxis,
            double fTransitionX, double pAxisXMax, double dNegativeBarBase,
            int intUnitOffsetX, bool forceCoordinateCalculation)
        {
            // ITD writes into WLB by reference. When it comes back true, the series gets no new
            // draw data this frame, and every stored buffer, change flag and last-maximum field
            // stays as it was.
            series.WLB = false;
            series.ITD(ref series.WLB);
            if (series.WLB)
            {
                return;
            }

            // Nothing can be built without the renderer. These guards also return when either axis
            // index is unassigned (negative). The per-axis change flags are not cleared yet, so
            // the pending rebuild still happens on a later call.
            if (this.m_rd == null) return;
            if (series.m_iAssignXAxisIndex < 0 || series.m_iAssignYAxisIndex < 0) return;

            // When GTD reports false for the view, TDC is called with it before any axis check, so
            // the checks below see what TDC leaves on the series.
            if (!series.GTD(this.m_viewXY))
            {
                series.TDC(this.m_viewXY);
            }

            // A false DNE result throws ChartException with InvalidAxisIndexForSeries instead of
            // returning quietly, unlike the null checks around it.
            if (!this.m_viewXY.DNE(series))
            {
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.DM.C(29958), false);
            }
            // MB is the X axis used for every pixel conversion (IPC), the VK tests and the
            // scroll-mode tests below. A null axis ends the build without error.
            Axes.AxisX xax = series.MB;
            if (xax == null || series.m_iAssignXAxisIndex < 0) return;

            if (!this.m_viewXY.ENE(series))
            {
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.DM.C(30081), false);
            }
            // NB is looked up again in the view's Y axis list further down to pick the Y axis
            // index passed to CHD.
            var booty = series.NB;
            if (booty == null || series.m_iAssignYAxisIndex < 0) return;

            // dataChanged belongs to the primary X axis (index 0) and dataChangedSecondary to
            // index 1. Each rebuild branch below tests the flag of the axis being drawn as a pair
            // of conditions.
            bool dataChanged = false;
            bool dataChangedSecondary = false;
            bool recalcShift = false;

            // Only these two subtypes carry error bar settings and the UOB, VOB and WOB lists. For
            // any other point-line series both references stay null and isErrorBar stays false.
            SeriesXY.PointLineSeries plseries = null;
            SeriesXY.FreeformPointLineSeries fpplseries = null;
            bool isErrorBar = false;
            if (series is SeriesXY.PointLineSeries)
            {
                plseries = series as SeriesXY.PointLineSeries;
                isErrorBar = (plseries.m_errorBarSettings.m_bShowXError || plseries.m_errorBarSettings.m_bShowYError);
            }
            else if (series is SeriesXY.FreeformPointLineSeries)
            {
                fpplseries = series as SeriesXY.FreeformPointLineSeries;
                isErrorBar = (fpplseries.m_errorBarSettings.m_bShowXError || fpplseries.m_errorBarSettings.m_bShowYError);
            }

            // A forced coordinate calculation marks only the primary X axis as changed, and only
            // when the axis TK value is zero or more. The secondary axis is never forced here.
            if (forceCoordinateCalculation && iAssignXAxis == 0 && 0 <= xax.TK)
            {
                series.m_aHasPointsChangedSinceLastDrawdataUpdate[iAssignXAxis] = true;
            }

            // The per-axis changed flag is cleared as soon as it is read, so new points cause
            // exactly one rebuild for each axis.
            if (series.m_aHasPointsChangedSinceLastDrawdataUpdate[iAssignXAxis])
            {
                if (iAssignXAxis == 0)
                {
                    dataChanged = true;
                }
                else
                {
                    dataChangedSecondary = true;
                }
                series.m_aHasPointsChangedSinceLastDrawdataUpdate[iAssignXAxis] = false;
            }

            // This records whether the rebuild came from new points, before the checks below may
            // also set dataChanged for an empty buffer or a moved axis maximum.
            bool dataChangedInitially = dataChanged;

            // In scrolling mode with a nonzero scroll position, the renderer's geometry shader is
            // changed before any draw data is made.
            if (xax.m_enumScrollMode == XAxisScrollMode.Scrolling && xax.ScrollPosition != 0)
            {
                this.m_rd.ChangeGeometryShader();
            }

            // MGC picks the slot of ZLB and DMB that this call reads and writes. It is read again
            // after KGC runs for the points.
            int seriesBufferIndex = series.MGC();

            // An empty line slot has nothing to shift, so a visible line with no stored draw data
            // forces a full rebuild even when no points were added.
            if (series.m_bLineVisible && series.ZLB != null && series.ZLB[seriesBufferIndex].L.Count == 0)
            {
                dataChanged = true;
            }

            // MLB, NLB and CRB hold the X axis maximum used at the last line, point and error bar
            // build. If the current maximum differs in scrolling mode, a set RLB requests one
            // shift recalculation and is cleared. Otherwise, stored value counts (LLB or OLB)
            // below CJB - 1 start a rebuild, unless new points already started one.
            if (series.m_bLineVisible && pAxisXMax != series.MLB ||
                series.m_bPointsVisible && pAxisXMax != series.NLB ||
                isErrorBar && plseries != null && pAxisXMax != plseries.CRB && series.LLB < series.CJB - 1 && xax.VK)
            {
                if (xax.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    if (series.RLB)
                    {
                        recalcShift = true;
                        dataChanged = true;
                        series.RLB = false;
                    }
                    else
                    {
                        if (series.LLB < series.CJB - 1 && series.m_bLineVisible || series.OLB < series.CJB - 1 && series.m_bPointsVisible)
                        {
                            if (!dataChangedInitially)
                            {
                                recalcShift = true;
                                dataChanged = true;
                            }
                        }
                    }
                }
            }

            // The Y axis index is the position of NB in the view's list, and a Y axis not in the
            // list ends the build. In the layered layout every series uses slot 0, so an axis
            // found at index 3 is passed on as 0.
            int axisYIndex = this.m_viewXY.m_listYAxes != null ? this.m_viewXY.m_listYAxes.IndexOf(series.NB) : -1;
            if (axisYIndex < 0) return;

            YAxesLayout yAxesLayout = YAxesLayout.Layered;
            if (this.m_viewXY.m_axisLayout != null)
                yAxesLayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;
            if (yAxesLayout == YAxesLayout.Layered)
                axisYIndex = 0;

            // fUnitXScrollSpeed is the pixel distance by which stored draw data and hit shapes
            // move this frame. It stays 0 unless a scrolling branch below sets it.
            float fUnitXScrollSpeed = 0;
            double compareValue = 0;

            //used to store series VisibleXMin property.
            double visibleXMinBeforeXAxisScroll = series.m_stat.VisibleXMin;

            // Error bars are handled before the line and points. On a rebuild, the stored UOB and
            // WOB contents are first merged and shifted, and then CHD recomputes the bars. Without
            // a rebuild they are only shifted, by the pixel distance between the stored and the
            // current axis maximum.
            if (isErrorBar)
            {
                int iHasDataChanged = 0;

                plseries = series as SeriesXY.PointLineSeries;
                fpplseries = series as SeriesXY.FreeformPointLineSeries;

                if (iAssignXAxis == 0 && dataChanged || iAssignXAxis == 1 && dataChangedSecondary)
                {
                    if (plseries != null)
                    {
                        // For a PointLineSeries the compare value comes from ARB. When it equals
                        // double.MinValue, the shift below is skipped.
                        compareValue = plseries.ARB;

                        if (iAssignXAxis == 0)
                        {
                            // iHasDataChanged tells CHD which store is empty. It is 1 for an empty
                            // UOB on the primary axis, 2 for an empty VOB on the secondary axis,
                            // and 0 when there is content.
                            if (plseries.UOB.Count == 0)
                            {
                                iHasDataChanged = 1;
                            }
                        }
                        else
                        {
                            if (plseries.VOB.Count == 0)
                            {
                                iHasDataChanged = 2;
                            }
                        }
                    }
                    else if (fpplseries != null)
                    {
                        // Freeform series have no compare value here. 0 is used, so the merge
                        // below runs whenever the axis VK flag holds.
                        compareValue = 0;

                        if (iAssignXAxis == 0)
                        {
                            if (fpplseries.UOB.Count == 0)
                            {
                                iHasDataChanged = 1;
                            }
                        }
                        else
                        {
                            if (fpplseries.VOB.Count == 0)
                            {
                                iHasDataChanged = 2;
                            }
                        }
                    }

                    if (xax.VK && compareValue != double.MinValue)
                    {
                        if (plseries != null)
                        {
                            // fShift is the pixel distance from the last error bar maximum CRB to
                            // the current maximum. If IPC maps CRB to 620 and pAxisXMax to 600,
                            // the shift is 20. A copy of each list is passed, so clearing the list
                            // afterwards does not empty what ShiftDataX received. Its single
                            // result then replaces the list contents.
                            float fShift = xax.IPC(plseries.CRB, false) - xax.IPC(pAxisXMax, false);
                            DrawData shiftedData1 = m_rd.ShiftDataX(new List<DrawData>(plseries.UOB), fShift);
                            plseries.UOB.Clear();
                            plseries.UOB.Add(shiftedData1);

                            object shiftedData2 = m_rd.ShiftDataX(new List<object>(plseries.WOB), fShift);
                            plseries.WOB.Clear();
                            plseries.WOB.Add(shiftedData2);
                        }
                        else if (fpplseries != null)
                        {
                            // For freeform series the shift is 0. The stored items are still
                            // merged into one each, but not moved.
                            float fPx = 0;

                            DrawData shiftedData1 = m_rd.ShiftDataX(new List<DrawData>(fpplseries.UOB), fPx);
                            fpplseries.UOB.Clear();
                            fpplseries.UOB.Add(shiftedData1);

                            object shiftedData2 = m_rd.ShiftDataX(new List<object>(fpplseries.WOB), fPx);
                            fpplseries.WOB.Clear();
                            fpplseries.WOB.Add(shiftedData2);
                        }
                    }

                    // CHD runs after the shift, so the stored bars and the new ones share the
                    // current axis position.
                    CHD(series, fTransitionX, pAxisXMax, iAssignXAxis, dNegativeBarBase, axisYIndex, iHasDataChanged);
                }
                else
                {
                    // Without a rebuild, the reference is the line's stored state (GMB, MLB) when
                    // the line is visible, and the points' state (KLB, NLB) otherwise. The shift
                    // is the pixel difference from that stored maximum to the current one.
                    float fPx;
                    if (series.m_bLineVisible)
                    {
                        compareValue = series.GMB;
                        fPx = xax.IPC(series.MLB, false) - xax.IPC(pAxisXMax, false);
                    }
                    else
                    {
                        compareValue = series.KLB;
                        fPx = xax.IPC(series.NLB, false) - xax.IPC(pAxisXMax, false);
                    }

                    if (xax.VK && compareValue != double.MinValue)
                    {
                        if (plseries != null)
                        {
                            DrawData shiftedData1 = m_rd.ShiftDataX(new List<DrawData>(plseries.UOB), fPx);
                            plseries.UOB.Clear();
                            plseries.UOB.Add(shiftedData1);

                            object shiftedData2 = m_rd.ShiftDataX(new List<object>(plseries.WOB), fPx);
                            plseries.WOB.Clear();
                            plseries.WOB.Add(shiftedData2);
                        }
                        else if (fpplseries != null)
                        {
                            DrawData shiftedData1 = m_rd.ShiftDataX(new List<DrawData>(fpplseries.UOB), fPx);
                            fpplseries.UOB.Clear();
                            fpplseries.UOB.Add(shiftedData1);

                            object shiftedData2 = m_rd.ShiftDataX(new List<object>(fpplseries.WOB), fPx);
                            fpplseries.WOB.Clear();
                            fpplseries.WOB.Add(shiftedData2);
                        }
                    }
                }

                // Only a PointLineSeries records CRB, which is the reference for the next call's
                // axis-maximum comparison and shift.
                if (plseries != null)
                {
                    plseries.CRB = pAxisXMax;
                }
            }

            // KMB, read here as minSizeUsefull, is passed to JGC and KGC and added to the first
            // segment's shift before rounding. It is written back only when a scrolling shift is
            // recalculated.
            float minSizeUsefull = series.KMB;

            //LinePoints calculation
            if (series.m_bLineVisible)
            {
                // The line section starts with no pending item in BMB. Each segment below builds
                // into BMB, stores it in a buffer and nulls it again.
                Arction.RenderingEngine.DrawData.DisposeAndNull(ref series.BMB);
                bool shiftOnly = false;
                compareValue = series.GMB;
                // These snapshots of HMB, LLB and GMB let the code restore the line state when JGC
                // yields nothing to draw. A change in LLB after JGC shows that new values were
                // produced.
                float fLastValidTransitionX = series.HMB;
                int seriesLineValuesCountInner = series.LLB;
                bool scrollModeRecalc = false;
                bool useCStarts = false;

                // Stored line values, or an LLB of -2, turn on useSPointers for every
                // MakeLineDrawData call in this section.
                bool useSPointers = seriesLineValuesCountInner > 0 || series.LLB == -2;
                bool invertValues = series.CSD();
                // Antialiasing by levels is requested from JGC only for freeform series, and only
                // when QTD is true.
                bool lineAntialiasingUsesLevels = series.QTD()
                    && (series is SeriesXY.FreeformPointLineSeries);

                List<int[]> loosePointsIndexTracks = null;
                int addedLineHitShapes = 0;

                if (iAssignXAxis == 0 && dataChanged || iAssignXAxis == 1 && dataChangedSecondary)
                {
                    // iDatHasDataChanged is 1 when the selected primary slot holds no items, 2
                    // when the secondary list AMB is empty, and 0 otherwise. JGC receives it.
                    int iDatHasDataChanged = 0;

                    if (iAssignXAxis == 0)
                    {
                        if (series.ZLB[seriesBufferIndex].L.Count == 0)
                        {
                            iDatHasDataChanged = 1;
                        }
                    }
                    else
                    {
                        if (series.AMB.Count == 0)
                        {
                            iDatHasDataChanged = 2;
                        }
                    }

                    // JGC returns the line as polylines of float points, one array per segment,
                    // and gives per-segment index arrays through loosePointsIndexTracks. Either
                    // may be null or shorter than the segment list.
                    List<Arction.RenderingDefinitions.PointFloat[]> lineSegments = series.JGC(fTransitionX, pAxisXMax, KS,
                            this.m_viewXY.m_iMarginLeft, this.m_viewXY.m_iMarginRight, iAssignXAxis, dNegativeBarBase,
                            iDatHasDataChanged, (double)minSizeUsefull, lineAntialiasingUsesLevels,
                            out loosePointsIndexTracks, true);

                    // A change in LLB across JGC means new line values were produced, and freeform
                    // series always count as changed. For example, LLB going from 100 to 120 sets
                    // scrollModeRecalc.
                    scrollModeRecalc = (seriesLineValuesCountInner != series.LLB || series is SeriesXY.FreeformPointLineSeries);

                    if (scrollModeRecalc || (invertValues && series.VMB))
                    {
                        // In scrolling mode, the scroll distance is the pixel position of the
                        // stored compare value minus the last valid transition pixel HMB. It is
                        // rounded through BHD when shift pixel rounding is on.
                        if (xax.VK && compareValue != double.MinValue && xax.m_enumScrollMode == XAxisScrollMode.Scrolling)
                        {
                            fUnitXScrollSpeed = xax.IPC(compareValue, false) - fLastValidTransitionX;
                            if (series.m_bScrollModeShiftPixelRounding)
                                fUnitXScrollSpeed = BHD(series, fUnitXScrollSpeed);
                        }
                    }

                    // FMB holds the X pixel where the last built segment ended. The first new
                    // segment is snapped to it below.
                    float virtualTransitionX = series.FMB;

                    if (lineSegments != null && 0 < lineSegments.Count)
                    {
                        // GPC for this axis decides whether two-point segments are built even when
                        // scrollModeRecalc is false.
                        bool xAxisScrollingEnabled = xax.GPC(iAssignXAxis);

                        bool optimizedPolylineFound = false;

                        for (int i2 = 0; i2 < lineSegments.Count; i2++)
                        {
                            Arction.RenderingDefinitions.PointFloat[] points = lineSegments[i2];

                            // A segment is built when new values arrived, or when X axis scrolling
                            // is on and the segment has exactly two points. Otherwise the saved
                            // line state is restored.
                            if (scrollModeRecalc || xAxisScrollingEnabled && points.Length == 2)
                            {
                                if (iAssignXAxis == 0)
                                {
                                    if (series.ZLB != null && 0 < series.ZLB.Count && 0 < series.ZLB[seriesBufferIndex].L.Count)
                                    {
                                        Arction.RenderingEngine.DrawData.DisposeAndNull(ref series.BMB);
                                    }
                                }
                                else
                                {
                                    if (series.AMB != null && 0 < series.AMB.Count)
                                    {
                                        Arction.RenderingEngine.DrawData.DisposeAndNull(ref series.BMB);
                                    }
                                }

                                // Null segments and segments with fewer than two points draw
                                // nothing and leave optimizedPolylineFound unchanged.
                                if (points != null && 1 < points.Length)
                                {
                                    optimizedPolylineFound = true;

                                    //First line calculation
                                    if (i2 == 0)
                                    {
                                        // When draw data is already stored, the first segment's
                                        // start X is snapped to the end of the previous build
                                        // (FMB) plus the scroll shift. This happens when the start
                                        // lies within 1 pixel of that target, so the joined line
                                        // has no gap. For example, FMB 500 and shift -3 move a
                                        // start at 497.4 to 497.
                                        if (iAssignXAxis == 0 && series.ZLB != null && 0 < series.ZLB.Count &&
                                            0 < series.ZLB[seriesBufferIndex].L.Count ||
                                            iAssignXAxis == 1 && series.AMB != null && 0 < series.AMB.Count)
                                        {
                                            float fFirstSegmentShift = 0;
                                            if (xax.VK && xax.m_enumScrollMode == XAxisScrollMode.Scrolling
                                              && compareValue != double.MinValue)
                                            {
                                                fFirstSegmentShift = xax.IPC(series.MLB, false) - xax.IPC(pAxisXMax, false);
                                                if (series.m_bScrollModeShiftPixelRounding)
                                                {
                                                    // Rounding adds minSizeUsefull and then rounds half
                                                    // away from zero. With minSizeUsefull 0.3, a shift
                                                    // of 2.4 becomes 3 and a shift of -2.4 becomes -2.
                                                    float tmpcalc_stick = fFirstSegmentShift + minSizeUsefull;
                                                    if (tmpcalc_stick >= 0)
                                                        fFirstSegmentShift = (int)(tmpcalc_stick + 0.5f);
                                                    else
                                                        fFirstSegmentShift = (int)(tmpcalc_stick - 0.5f);
                                                }
                                            }

                                            // The snap is skipped while VMB is set, when
                                            // coordinates are forced, and for gaps of 1 pixel or
                                            // more.
                                            if (!series.VMB && !forceCoordinateCalculation && Math.Abs(points[0].X - (virtualTransitionX + fFirstSegmentShift)) < 1)
                                            {
                                                points[0].X = virtualTransitionX + fFirstSegmentShift;
                                            }
                                        }
                                    }

                                    // The end X of the last segment is stored in FMB for the next
                                    // call's snap.
                                    if (i2 == lineSegments.Count - 1)
                                    {
                                        series.FMB = points[points.Length - 1].X;
                                    }

                                    bool dataCreationReady = true;
                                    // Solid lines ask RTD to create separation pointers. Dashed
                                    // and other patterns do not.
                                    bool createSPointers = series.m_lineStyle.m_enumPattern == LinePattern.Solid;

                                    int[] indexes = null;
                                    if (loosePointsIndexTracks != null && loosePointsIndexTracks.Count >= i2 + 1)
                                    {
                                        indexes = loosePointsIndexTracks[i2];
                                    }
                                    // RTD takes the points and the segment's index track by
                                    // reference, so later steps use whatever arrays it leaves
                                    // there. Its result is the separation index array given to
                                    // MakeLineDrawData.
                                    int[] separationPointIndexes = series.RTD(ref points, iAssignXAxis, dataCreationReady, createSPointers, ref indexes);

                                    // Lines wider than 1 with point colours go through DK.M
                                    // and DK.P and pass true. All others pass the arrays as they
                                    // are, with false.
                                    bool useIndividualPixelLineDataCreation = true;
                                    if (separationPointIndexes != null && series.m_lineStyle.m_fWidth > 1)
                                        useIndividualPixelLineDataCreation = false;

                                    // A highlighted line with Blink mixes its color with UR by
                                    // CalculateGradient at 50 and raises IS on each build. Simple
                                    // mode mixes with DefaultColors.K instead. Both draw 2 pixels
                                    // wider, so width 1 becomes 3. Other highlight modes use JBB
                                    // and the normal width.
                                    if (series.IsHighlighted())
                                    {
                                        int drawDataColor;
                                        float lineWidth;

                                        if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                                        {
                                            series.HB = true;

                                            this.IS++;

                                            drawDataColor = ExtensionsClass.CalculateGradient(
                                                    series.m_lineStyle.m_color, this.UR, 50d).ToArgb();

                                            lineWidth = series.m_lineStyle.m_fWidth + 2;
                                        }
                                        else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
                                        {
                                            series.HB = true;
                                            drawDataColor = ExtensionsClass.CalculateGradient(
                                                    series.m_lineStyle.m_color, DefaultColors.K, 50d).ToArgb();

                                            lineWidth = series.m_lineStyle.m_fWidth + 2;
                                        }
                                        else
                                        {
                                            series.HB = false;
                                            drawDataColor = series.m_lineStyle.JBB;
                                            lineWidth = series.m_lineStyle.m_fWidth;
                                        }

                                        if (useIndividualPixelLineDataCreation)
                                        {
                                            m_rd.MakeLineDrawData(points, invertValues, lineWidth, series.m_lineStyle.m_enumPattern,
                                                series.m_lineStyle.m_iPatternScale, series.m_lineStyle.m_enumAntiAliasing, drawDataColor,
                                                series.m_lineStyle.KBB, false, useSPointers, separationPointIndexes, ref series.BMB);
                                        }
                                        else
                                        {
                                            Arction.RenderingDefinitions.PointFloat[] ar = global::A.DK.M(points);
                                            int[] separationPointIdxClone = global::A.DK.P(separationPointIndexes);

                                            m_rd.MakeLineDrawData(ar, invertValues, lineWidth, series.m_lineStyle.m_enumPattern,
                                                series.m_lineStyle.m_iPatternScale, series.m_lineStyle.m_enumAntiAliasing, drawDataColor,
                                                series.m_lineStyle.KBB, true, useSPointers, separationPointIdxClone, ref series.BMB);
                                        }
                                    }
                                    else
                                    {
                                        // Without highlight the line is drawn with its own color
                                        // and width, and HB is cleared so the series is not marked
                                        // highlighted.
                                        series.HB = false;

                                        if (useIndividualPixelLineDataCreation)
                                        {
                                            m_rd.MakeLineDrawData(points, invertValues, series.m_lineStyle.m_fWidth,
                                                series.m_lineStyle.m_enumPattern, series.m_lineStyle.m_iPatternScale, series.m_lineStyle.m_enumAntiAliasing,
                                                series.m_lineStyle.m_color.ToArgb(), series.m_lineStyle.KBB, false, useSPointers, separationPointIndexes,
                                                ref series.BMB);
                                        }
                                        else
                                        {
                                            Arction.RenderingDefinitions.PointFloat[] ar = global::A.DK.M(points);
                                            int[] separationPointIdxClone = global::A.DK.P(separationPointIndexes);

                                            m_rd.MakeLineDrawData(ar, invertValues, series.m_lineStyle.m_fWidth,
                                                series.m_lineStyle.m_enumPattern, series.m_lineStyle.m_iPatternScale, series.m_lineStyle.m_enumAntiAliasing,
                                                series.m_lineStyle.m_color.ToArgb(), series.m_lineStyle.KBB, true, useSPointers, separationPointIdxClone,
                                                ref series.BMB);
                                        }
                                    }

                                    // Primary-axis segments go into the selected ZLB slot and
                                    // secondary ones into AMB. When the slot was empty, the line
                                    // hit shapes are cleared first, so the shapes match what the
                                    // slot holds.
                                    if (iAssignXAxis == 0)
                                    {
                                        if (series.ZLB[seriesBufferIndex].L.Count == 0)
                                            series.m_listMouseHitPointsShapeLineRuntime.Clear();
                                        series.ZLB[seriesBufferIndex].AddDrawData(series.BMB);
                                    }
                                    else
                                    {
                                        series.AMB.Add(series.BMB);
                                    }
                                    // The line is hit where it is drawn: the segment's points join the hit shapes as its
                                    // draw data joins what the buffer held (combined with it below).
                                    series.m_listMouseHitPointsShapeLineRuntime.Add(new SeriesXY.HitTestShape { Points = points.Select(p => new PointF(p.X, p.Y)).ToList() });
                                    // addedLineHitShapes counts the shapes added in this call, so
                                    // the scroll below moves only the older ones.
                                    addedLineHitShapes++;

                                    // Nulling BMB keeps the next segment's, or the next call's,
                                    // DisposeAndNull from disposing the item just stored in the
                                    // buffer.
                                    series.BMB = null;
                                }
                            }
                            else
                            {
                                // A skipped segment restores the saved LLB, GMB and HMB when VK is
                                // set, so the next call compares against the state from before
                                // JGC.
                                if (xax.VK)
                                {
                                    series.HMB = fLastValidTransitionX;
                                    series.LLB = seriesLineValuesCountInner;
                                    series.GMB = compareValue;
                                }
                            }
                        }

                        // When no segment was built and VMB is clear, the saved state is restored
                        // and scrollModeRecalc is dropped, so no combine follows for that reason.
                        if (!optimizedPolylineFound && !series.VMB)
                        {
                            series.LLB = seriesLineValuesCountInner;
                            series.GMB = compareValue;
                            series.HMB = fLastValidTransitionX;
                            scrollModeRecalc = false;
                        }
                    }
                    else
                    {
                        if (!series.VMB)
                        {
                            series.LLB = seriesLineValuesCountInner;
                            series.GMB = compareValue;
                            series.HMB = fLastValidTransitionX;
                            scrollModeRecalc = false;
                        }
                    }
                }
                else if (xax.VK)
                {
                    if (xax.m_enumScrollMode == XAxisScrollMode.Scrolling)
                    {
                        fUnitXScrollSpeed = xax.IPC(visibleXMinBeforeXAxisScroll, false) -
                            xax.IPC(fTransitionX, false);

                        if (series.m_bScrollModeShiftPixelRounding)
                            fUnitXScrollSpeed = BHD(series, fUnitXScrollSpeed);

                        useCStarts = true;
                    }

                    // shiftOnly makes the combine step below move the stored slot with ShiftDataX
                    // instead of joining items.
                    recalcShift = true;
                    shiftOnly = true;
                }

                // When a shift recalculation is pending in scrolling mode, the distance is
                // recomputed from the last line build's maximum MLB to the current maximum,
                // replacing any earlier value. HMB moves by it, and FMB moves too when the slot
                // holds exactly one item.
                if (recalcShift && xax.VK && xax.m_enumScrollMode == XAxisScrollMode.Scrolling
                    && compareValue != double.MinValue)
                {
                    fUnitXScrollSpeed = xax.IPC(series.MLB, false) - xax.IPC(pAxisXMax, false);
                    useCStarts = true;
                    if (useCStarts)
                        series.KMB = minSizeUsefull;
                    if (series.m_bScrollModeShiftPixelRounding)
                        fUnitXScrollSpeed = BHD(series, fUnitXScrollSpeed);

                    series.HMB += fUnitXScrollSpeed;

                    if (series.ZLB[seriesBufferIndex].L.Count == 1)
                    {
                        series.FMB += fUnitXScrollSpeed;
                    }
                }

                //now combine - used for adding new data
                if (scrollModeRecalc || recalcShift || (invertValues && series.VMB))
                {
                    // In scrolling mode the slot's items become one item moved by
                    // fUnitXScrollSpeed and are stored back through H. A shift-only frame just
                    // moves them.
                    if (iAssignXAxis == 0)
                    {
                        DrawData combined = null;

                        if (xax.m_enumScrollMode == XAxisScrollMode.Scrolling)
                        {
                            // The hit shapes held before this frame's segments move with what the buffer held; those
                            // scrolled out of the graph are not drawn and are dropped.
                            SeriesXY.HitTestShape.Scroll(series.m_listMouseHitPointsShapeLineRuntime, series.m_listMouseHitPointsShapeLineRuntime.Count - addedLineHitShapes,
                                fUnitXScrollSpeed, this.m_viewXY.m_iMarginLeft, this.m_iWidth - this.m_viewXY.m_iMarginRight);

                            if (shiftOnly)
                            {
                                combined = m_rd.ShiftDataX(series.ZLB[seriesBufferIndex].L, fUnitXScrollSpeed);
                            }
                            else if (series.m_lineStyle.KBB == global::A.ZB.C
                            && series.m_lineStyle.Width > 1)
                            {
                                combined = m_rd.CombineDrawData(series.ZLB[seriesBufferIndex].L, fUnitXScrollSpeed, !series.m_dataBreaking.m_bEnabled);
                            }
                            else
                            {
                                combined = m_rd.CombineDrawData(series.ZLB[seriesBufferIndex].L, fUnitXScrollSpeed, true);
                            }

                            if (combined != null)
                            {
                                series.ZLB[seriesBufferIndex].H(combined);
                                combined = null;
                            }
                        }
                        else
                        {
                            // Outside scrolling mode nothing moves. Several items are combined
                            // into one. For solid lines in sweeping mode with intUnitOffsetX over
                            // 1, the result is uploaded to NMB, and an existing NMB is released
                            // when the renderer reports the data too big.
                            bool storeToVertexBuffer = series.m_lineStyle.m_enumPattern == LinePattern.Solid
                               && (xax.m_enumScrollMode == XAxisScrollMode.Sweeping && intUnitOffsetX > 1);
                            DrawData vertexBufferData = null;

                            //join if more than one data point
                            if (series.ZLB[seriesBufferIndex].L.Count > 1)
                            {
                                combined = m_rd.CombineDrawData(series.ZLB[seriesBufferIndex].L, false, true);
                                series.ZLB[seriesBufferIndex].L.Clear();
                                if (combined != null)
                                {
                                    series.ZLB[seriesBufferIndex].H(combined);
                                }
                            }

                            if (series.ZLB[seriesBufferIndex].L.Count > 0)
                            {
                                vertexBufferData = series.ZLB[seriesBufferIndex].L[0];
                            }

                            //cannot upload the accurate data since the particular valuecount is too big for the vertex buffer
                            if (storeToVertexBuffer && m_rd.IsDrawDataTooBigForVertexBuffer(vertexBufferData))
                            {
                                storeToVertexBuffer = false;
                                if (series.NMB != null)
                                {
                                    m_rd.DisposeVertexBuffer(ref series.NMB);
                                    series.NMB = null;
                                }
                            }

                            //upload the data to vertex buffer
                            if (storeToVertexBuffer && series.ZLB[seriesBufferIndex].L.Count > 0)
                            {
                                series.NMB = this.m_rd.StoreVertexBufferDataFromVertices(series.NMB, vertexBufferData, true, out series.OMB);
                            }
                        }
                    }
                    else
                    {
                        // For the secondary axis, the combined item is appended to AMB rather than
                        // replacing its contents.
                        DrawData combinedSecondary = null;

                        if (xax.m_enumScrollMode == XAxisScrollMode.Scrolling)
                        {
                            combinedSecondary = m_rd.CombineDrawData(series.AMB, fUnitXScrollSpeed, true);
                        }
                        else
                        {
                            combinedSecondary = m_rd.CombineDrawData(series.AMB, false, true);
                        }

                        if (combinedSecondary != null)
                        {
                            series.AMB.Add(combinedSecondary);
                        }
                    }
                }

                // MLB records this call's axis maximum, which the test near the top compares on
                // the next call.
                series.BMB = null;
                series.MLB = pAxisXMax;
            }

            if (series.m_bPointsVisible)
            {
                bool usePixelTexture = false;
                bool shiftPoints = false;
                // selectedBufferIndex saves OLB, so a change made by KGC shows that new point
                // values were produced.
                int selectedBufferIndex = series.OLB;
                compareValue = series.KLB;

                float fPixel_points_width = series.IMB;
                bool useScrolling = false;
                bool pointsScrolled = false;
                int addedPointHitShapes = 0;

                if (iAssignXAxis == 0 && dataChanged || iAssignXAxis == 1 && dataChangedSecondary)
                {
                    // The pack's A field receives per-point data from KGC. It is later used for
                    // coloring and passed to MakeShapeListDrawData.
                    UD pointsCalcPack = new UD();

                    int iPntHasDataChanged = 0;

                    // iPntHasDataChanged is 1 when DMB has no entries on the primary axis and 3
                    // when EMB is empty on the secondary axis. It is not 2 as it is for the line.
                    if (iAssignXAxis == 0)
                    {
                        if (series.DMB.Count == 0)
                        {
                            iPntHasDataChanged = 1;
                        }
                    }
                    else
                    {
                        if (series.EMB.Count == 0)
                        {
                            iPntHasDataChanged = 3;
                        }
                    }

                    Arction.RenderingDefinitions.PointFloat[] pointCoords = series.KGC(fTransitionX, pAxisXMax,
                        KS, this.m_viewXY.m_iMarginLeft,
                        this.m_viewXY.m_iMarginRight, iAssignXAxis, dNegativeBarBase, iPntHasDataChanged, (double)minSizeUsefull,
                        out pointsCalcPack.A);

                    seriesBufferIndex = series.MGC();

                    // Points are rebuilt only when OLB changed across KGC, and always for freeform
                    // series. Otherwise IMB is restored below.
                    useScrolling = (series.OLB != selectedBufferIndex);
                    if (series is SeriesXY.FreeformPointLineSeries)
                    {
                        useScrolling = true;
                    }

                    // The pixel texture path is used only when the X axis does not scroll and
                    // optimization is LotsOfPixels. When the axis scrolls, LotsOfPixels is drawn
                    // as plain pixels instead.
                    if (xax.m_enumScrollMode == XAxisScrollMode.None)
                        usePixelTexture = series.m_pointsOptimization == PointsRenderOptimization.LotsOfPixels;

                    if (useScrolling)
                    {
                        // The point scroll distance is computed only when the line is hidden,
                        // since the line section has already set it otherwise.
                        if (xax.VK && compareValue != double.MinValue
                            && !series.m_bLineVisible && xax.m_enumScrollMode == XAxisScrollMode.Scrolling)
                        {
                            fUnitXScrollSpeed = xax.IPC(compareValue, false) - fPixel_points_width;
                            if (series.m_bScrollModeShiftPixelRounding)
                                fUnitXScrollSpeed = BHD(series, fUnitXScrollSpeed);
                        }

                        PointColoringTarget coloringTarget = PointColoringTarget.Default;
                        if (series is global::A.LG)
                        {
                            coloringTarget = (series as global::A.LG).QGC;
                        }

                        if (pointCoords != null)
                        {
                            //if the bitmap texture is missing or disposed, create it again
                            if (series.m_pointStyle.m_enumShape == Shape.Bitmap)
                            {
                                // A bitmap shape needs a live texture. When OM is below 0 or its
                                // texture was disposed, the texture is created again from the
                                // style's bitmap and alpha level.
                                if (series.m_pointStyle.OM < 0 || m_rd.IsTextureDisposed(series.m_pointStyle.OM))
                                {
                                    series.m_pointStyle.OM = m_rd.CreateTexture(series.m_pointStyle.m_bitmapImage, series.m_pointStyle.m_btBitmapAlphaLevel, false);
                                }
                            }

                            Arction.RenderingEngine.DrawData.DisposeAndNull(ref series.CMB);

                            bool usePixels = series.m_pointsOptimization == PointsRenderOptimization.Pixels
                                                || (series.m_pointsOptimization == PointsRenderOptimization.LotsOfPixels && !(xax.m_enumScrollMode == XAxisScrollMode.None));

                            if (series.IsHighlighted())
                            {
                                series.HB = true;
                                System.Drawing.Color chosenColor;

                                // Blink highlights use UR and raise IS on each build. Every other
                                // highlight mode uses DefaultColors.K.
                                if (series.m_mouseHighlight == MouseOverHighlight.Blink)
                                {
                                    this.IS++;

                                    chosenColor = this.UR;
                                }
                                else
                                {
                                    chosenColor = DefaultColors.K;
                                }

                                //if customized coloring, then process each color
                                if (coloringTarget != PointColoringTarget.Default)
                                {
                                    // For a custom coloring target, VD.F runs in parallel over
                                    // every point index with the pack and the chosen color, and
                                    // RL.I is passed as the parallel options.
                                    VD custClrPack = new VD();
                                    custClrPack.A = pointsCalcPack;
                                    custClrPack.C = chosenColor.ToArgb();
                                    Parallel.For(0, pointsCalcPack.A.Length, global::A.RL.I, new Action<int>(custClrPack.F));
                                }

                                m_rd.MakeShapeListDrawData(ref series.CMB, pointCoords, ExtensionsClass.YC(series.m_pointStyle), !series.m_bMouseInteraction, usePixels, pointsCalcPack.A, coloringTarget);
                            }
                            else
                            {
                                series.HB = false;

                                if (usePixelTexture)
                                {
                                    // The target rectangle is the X axis area (RK for the primary
                                    // axis, SK for the secondary) intersected with XCC and grown
                                    // by one pixel each way. The points become the on/off pixel
                                    // map SMB and the texture LMB, and TMB keeps the rectangle's
                                    // width.
                                    System.Drawing.Rectangle screenRect;
                                    if (iAssignXAxis == 0)
                                    {
                                        screenRect = System.Drawing.Rectangle.Intersect(xax.RK, m_viewXY.XCC);
                                    }
                                    else
                                    {
                                        screenRect = System.Drawing.Rectangle.Intersect(xax.SK, m_viewXY.XCC);
                                    }

                                    screenRect.Width += 1;
                                    screenRect.Height += 1;

                                    series.SMB = m_rd.CoordsToOnOffPixels(pointCoords, iAssignXAxis, screenRect);

                                    ExtensionsClass.CC(this, ref series.LMB);

                                    series.LMB = m_rd.CreateTexture(series.SMB, series.m_pointStyle.m_color1, screenRect);
                                    series.TMB = screenRect.Width;
                                }
                                else
                                {
                                    m_rd.MakeShapeListDrawData(ref series.CMB, pointCoords, ExtensionsClass.YC(series.m_pointStyle), !series.m_bMouseInteraction, usePixels, pointsCalcPack.A, coloringTarget);
                                }
                            }

                            // The points are hit where they are drawn: a dot of half the point's width at each.
                            if (iAssignXAxis == 0 && series.DMB[seriesBufferIndex].L.Count == 0)
                                series.m_listMouseHitPointsShapeRuntime.Clear();
                            // Each point gets a hit shape with a tolerance of half the render
                            // width, so points 8 pixels wide are hit within 4.
                            foreach (Arction.RenderingDefinitions.PointFloat point in pointCoords)
                                series.m_listMouseHitPointsShapeRuntime.Add(new SeriesXY.HitTestShape { Points = { new PointF(point.X, point.Y) }, Tolerance = series.m_fPointRenderWidth / 2 });
                            // Only this call's shapes are counted, so the scroll below moves just
                            // the shapes held before them.
                            addedPointHitShapes = pointCoords.Length;
                        }
                    }
                    else
                    {
                        // When the points were not rebuilt, IMB is set back to the value read at
                        // the start of the section.
                        if (xax.VK)
                        {
                            series.IMB = fPixel_points_width;
                        }
                    }
                }
                else if (xax.VK)
                {
                    // Without new data the points only move. With the line hidden in scrolling
                    // mode, IMB advances by the pixel distance between the stored VisibleXMin and
                    // the current transition, and rounding applies after IMB is updated.
                    if (!series.m_bLineVisible && xax.m_enumScrollMode == XAxisScrollMode.Scrolling)
                    {
                        fUnitXScrollSpeed = xax.IPC(series.m_stat.VisibleXMin, false) - xax.IPC(fTransitionX, false);

                        series.IMB += fUnitXScrollSpeed;
                        if (series.m_bScrollModeShiftPixelRounding)
                            fUnitXScrollSpeed = BHD(series, fUnitXScrollSpeed);

                        pointsScrolled = true;
                    }

                    shiftPoints = true;
                    recalcShift = true;
                }

                // This replaces the speed with the IPC distance from the last point build's axis
                // max to the current one, rounded through BHD when shift pixel rounding is on.
                if (recalcShift && xax.VK && !series.m_bLineVisible && xax.m_enumScrollMode == XAxisScrollMode.Scrolling)
                {
                    fUnitXScrollSpeed = xax.IPC(series.NLB, false) - xax.IPC(pAxisXMax, false);
                    // KMB is written back only when the points were scrolled in this call.
                    if (pointsScrolled)
                        series.KMB = minSizeUsefull;
                    if (series.m_bScrollModeShiftPixelRounding)
                        fUnitXScrollSpeed = BHD(series, fUnitXScrollSpeed);
                }

                if (useScrolling || recalcShift)
                {
                    // Merging is skipped when LMB is 0 or more, as happens after the texture path
                    // sets it.
                    if (0 > series.LMB)
                    {
                        if (iAssignXAxis == 0)
                        {
                            DrawData combinedPoints = null;
                            if (series.CMB != null)
                            {
                                // This call's point item is added to the selected slot before the
                                // slot is shifted or combined, so new and old points end up in one
                                // item.
                                series.DMB[seriesBufferIndex].AddDrawData(series.CMB);
                            }

                            if (xax.m_enumScrollMode == XAxisScrollMode.Scrolling)
                            {
                                // The hit shapes held before this frame's points move with what the buffer held; those
                                // scrolled out of the graph are not drawn and are dropped.
                                SeriesXY.HitTestShape.Scroll(series.m_listMouseHitPointsShapeRuntime, series.m_listMouseHitPointsShapeRuntime.Count - addedPointHitShapes,
                                    fUnitXScrollSpeed, this.m_viewXY.m_iMarginLeft, this.m_iWidth - this.m_viewXY.m_iMarginRight);

                                if (shiftPoints)
                                {
                                    combinedPoints = m_rd.ShiftDataX(series.DMB[seriesBufferIndex].L, fUnitXScrollSpeed);
                                }
                                else
                                {
                                    combinedPoints = m_rd.CombineDrawData(series.DMB[seriesBufferIndex].L, fUnitXScrollSpeed, true);
                                }
                            }
                            else
                            {
                                combinedPoints = m_rd.CombineDrawData(series.DMB[seriesBufferIndex].L, false, true);
                            }

                            if (combinedPoints != null)
                            {
                                // H stores the combined item back into the slot in place of the
                                // separate items.
                                series.DMB[seriesBufferIndex].H(combinedPoints);
                            }
                        }
                        else
                        {
                            if (series.CMB != null)
                            {
                                series.EMB.Add(series.CMB);
                            }

                            DrawData combinedPointsSecondary = null;
                            if (xax.m_enumScrollMode == XAxisScrollMode.Scrolling)
                            {
                                combinedPointsSecondary = m_rd.CombineDrawData(series.EMB, fUnitXScrollSpeed, true);
                            }
                            else
                            {
                                combinedPointsSecondary = m_rd.CombineDrawData(series.EMB, false, true);
                            }

                            if (combinedPointsSecondary != null)
                            {
                                // On the secondary axis the combined item is appended to EMB, like
                                // the line's AMB.
                                series.EMB.Add(combinedPointsSecondary);
                            }
                        }

                        // CMB now belongs to a buffer, so it is nulled and not disposed on the
                        // next build.
                        series.CMB = null;
                    }
                }

                // NLB records this call's axis maximum for the point comparison on the next call.
                series.NLB = pAxisXMax;
            }

            // VisibleXMin is updated only at the end, so the next call's distance is measured from
            // this call's transition.
            series.m_stat.VisibleXMin = fTransitionX;
        }

        /// <summary>
        /// Prepares the draw data of a stock series.
        /// </summary>
        /// <param name="series">series for draw data</param>
        /// <param name="pAxisX">x axis that is being drawn</param>
        private void CreateStockSeriesDrawData(Arction.Wpf.Charting.SeriesXY.StockSeries series, int iAssignXAxis,
            Arction.Wpf.Charting.Axes.AxisX pAxisX,
            double fTransitionX, double pAxisXMax, double dNegativeBarBase,
            int intUnitOffsetX)
        {
            // As for point-line series, TDC is called for the view when GTD reports false.
            if (!series.GTD(this.m_viewXY))
            {
                series.TDC(this.m_viewXY);
            }

            // An unset MB is resolved from the view's X axis list when the assigned index is in
            // range. An out-of-range index leaves MB null, and the axis check below then skips the
            // series.
            if (series.MB == null && series.m_iAssignXAxisIndex >= 0)
            {
                if (series.m_iAssignXAxisIndex < (this.m_viewXY.m_listXAxes != null ? this.m_viewXY.m_listXAxes.Count : 0))
                {
                    series.MB = this.m_viewXY.m_listXAxes[series.m_iAssignXAxisIndex];
                }
            }

            // Only visible series on the axis being drawn (pAxisX), and with a nonzero QRB, are
            // built.
            if (!series.m_bVisible || series.MB != pAxisX) return;
            if (series.QRB == 0)// no points
            {
                return;
            }

            // DNE and ENE failures throw ChartException, as for point-line series.
            if (!this.m_viewXY.DNE(series))
            {
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.DM.C(30206), false);
            }
            if (!this.m_viewXY.ENE(series))
            {
                throw new ChartException(this, MessageType.InvalidAxisIndexForSeries, global::A.DM.C(30338), false);
            }
            var booty = series.NB;

            // In the layered layout the index is set to 0 before the negative check, so only other
            // layouts return when the Y axis is missing from the list.
            int axisYIndex = this.m_viewXY.m_listYAxes != null ? this.m_viewXY.m_listYAxes.IndexOf(booty) : -1;

            YAxesLayout yAxesLayout = YAxesLayout.Layered;
            if (this.m_viewXY.m_axisLayout != null)
                yAxesLayout = this.m_viewXY.m_axisLayout.m_YAxesLayout;
            if (yAxesLayout == YAxesLayout.Layered)
                axisYIndex = 0;

            if (axisYIndex < 0)
            {
                return;
            }

            // A null Y axis ends the build here, even in the layered layout.
            if (!series.m_bVisible || booty == null)
            {
                return;
            }

            // WLB is cleared before ITD may set it, so only a true value from this call skips
            // the series.
            series.WLB = false;
            series.ITD(ref series.WLB);
            if (series.WLB)
            {
                return;
            }

            // FHD builds the stock series draw data, using the same transition, axis maximum, X
            // axis index and negative bar base this method received.
            FHD(series, fTransitionX, pAxisXMax, iAssignXAxis, dNegativeBarBase);
        }
    }
}
