/*
 * Lays out and queues the XY view's X axes, line-series cursors and chart event markers. Every
 * step goes through QAB. YB is called with a rectangle around each group of calls, and text items
 * are collected in lists that WB receives as batches. PLD walks every X axis. For a sweeping axis
 * it splits the work into a first and second part, each with its own rectangle in UK or VK; other
 * axes use one rectangle or a set of piecewise ranges. QLD and RLD each take one X axis and handle
 * only the cursors or markers owned by it. Each one saves the rectangle read from XB and passes it
 * back to YB afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using Arction.Wpf.SemibindableCharting.Axes;
using BatchTextDrawItem=Arction.RenderingDefinitions.BatchTextDrawItem;
using LineStyle=Arction.Wpf.SemibindableCharting.LineStyle;
using RectangleF=System.Drawing.RectangleF;
using LineSeriesCursor=Arction.Wpf.SemibindableCharting.Views.ViewXY.LineSeriesCursor;
using ScaleBreak=Arction.Wpf.SemibindableCharting.Axes.ScaleBreak;

namespace Arction.Wpf.SemibindableCharting
{
    #region LightningChartUltimate

    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate : ContentControl, IWeakEventListener, IChartNode, A.A, IDisposable
    {
        #region Private methods: Compute

        #region Compute for the Entire chart

        // ====================================================================================
        // Compute for the Entire chart
        // ====================================================================================

        private void PLD()
        {
            // Init. canvas.
            bool bDrawingPass1 = true;
            // Pass 1 and pass 3 are on and pass 2 is off. The same three flags go unchanged to
            // every LMD call below, whatever the scroll mode.
            const bool bDrawingPass2 = false;
            bool bDrawingPass3 = true;
            // SCC is emptied before any pass-3 items are appended with AddRange further down, so
            // it only holds what this call adds.
            m_viewXY.SCC.Clear();

            // aListCustomTicksPass1 is shared by all axes and goes to WB once after the loop. Each
            // axis also builds its own local list, which is sent as soon as that axis is finished.
            List<BatchTextDrawItem> aListCustomTicksPass1 = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> aListCustomTicksPass2 = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> aListCustomTicksPass3 = new List<BatchTextDrawItem>();

            // The rectangle read here is passed back to YB as the last step. This leaves the state
            // around this method as it was found, even though the loop calls YB many times.
            RectangleF rectClipOld = QAB.XB();

            // Compute XAxes.
            for (int iIndex = 0; iIndex < EAB; iIndex++)
            {
                // UZ and FAB are indexed with the same iIndex for EAB iterations, so both must
                // hold at least EAB entries.
                AxisX axisX = this.UZ[iIndex];
                float fPctY = this.FAB[iIndex];

                // Pre-initialize aspects that need data.
                if (axisX.H == null || axisX.F == null)
                    axisX.XDC(m_viewXY);
                bool bVisibleInVisibleRange;
                // This is computed once per axis and the same value is passed to every LMD call
                // for this axis.
                bVisibleInVisibleRange = axisX.PQC(m_viewXY);

                // Check if axis is scroll sweeping type.
                if (axisX.m_enumScrollMode == XAxisScrollMode.Sweeping)
                {
                    // Compute single sweeping interval.
                    int iSwPhase = 1;
                    // Worked example: minimum 0, maximum 100 and a 10 percent gap give dRange 100
                    // and dHidden 10.
                    double dRange = axisX.m_dMaximum - axisX.m_dMinimum;
                    double dHidden = axisX.m_dSweepingGapPercents * dRange / 100.0;
                    // With those numbers, a scroll position above 90 selects phase 2. A position
                    // of 90 or less stays in phase 1.
                    if (axisX.m_dScrollPos > axisX.m_dMaximum - dHidden)
                        iSwPhase = 2; // Phase end, currently drawing the end of the chart.

                    if (iSwPhase == 1)
                    {
                        // In phase 1 the whole min..max range is sent to LMD as a single part
                        // (part index 0), after YB receives GDIRectFEmpty.
                        QAB.YB(GDIRectFEmpty); // Phase middle.

                        // Pass 1. Clip first axis draw.
                        List<BatchTextDrawItem> aListCustomTicksPass1Local = new List<BatchTextDrawItem>();
                        // Text items from this call go into the local list and the shared pass-1
                        // list. Pass-3 items go into aListCustomTicksPass3, which is copied to SCC
                        // just below.
                        this.LMD(axisX, 0, iSwPhase, fPctY, m_viewXY.ADC.Height, 0, axisX.m_dMinimum, axisX.m_dMaximum, bDrawingPass3, bVisibleInVisibleRange, bDrawingPass1, bDrawingPass2, true, ref aListCustomTicksPass1Local, ref aListCustomTicksPass1, ref aListCustomTicksPass3, null);
                        if (aListCustomTicksPass1Local.Count > 0)
                            this.QAB.WB(aListCustomTicksPass1Local);

                        // Pass 3.
                        if (0 < aListCustomTicksPass3.Count)
                            this.m_viewXY.SCC.AddRange(aListCustomTicksPass3);

                        // GB receives the local list only after WB has been given its contents.
                        ExtensionsClass.GB(aListCustomTicksPass1Local);
                    }
                    else
                    {
                        // Worked example: scroll position 95, range 100 and hidden 10 give dPosOff
                        // 5. This is the value where the first part starts.
                        double dPosOff = axisX.m_dScrollPos - dRange + dHidden;
                        // The gap as a pixel count: KS 500 with margins 50 and 50 leaves 400, and
                        // 10 percent of that rounds to 40.
                        int iOffsetPix = MathRoutines.RoundToInt(((KS - this.m_viewXY.m_iMarginLeft - this.m_viewXY.m_iMarginRight) * axisX.m_dSweepingGapPercents) / 100.0);

                        Rectangle rectCanvas = this.m_viewXY.ADC;

                        // First draw first part.
                        if (axisX.m_bReversed)
                        {
                            // Reversed axis: the first part starts one pixel left of the canvas.
                            // Its width runs up to the pixel of dPosOff, measured from the left
                            // margin.
                            axisX.UK.X = rectCanvas.X - 1;
                            axisX.UK.Width = MathRoutines.RoundToInt(axisX.DRC(dPosOff, false) - this.m_viewXY.m_iMarginLeft);
                        }
                        else
                        {
                            // Normal axis: the first part starts at the pixel of dPosOff and
                            // extends to KS minus the right margin.
                            axisX.UK.X = MathRoutines.RoundToInt(axisX.DRC(dPosOff, false));
                            axisX.UK.Width = KS - this.m_viewXY.m_iMarginRight - axisX.UK.X;
                            // The extra pixel makes the right edge at KS minus the right margin
                            // inclusive.
                            ++axisX.UK.Width;
                        }
                        // A width of zero or less means the first part has no pixels, so it is
                        // skipped completely.
                        if (axisX.UK.Width > 0)
                        {
                            List<BatchTextDrawItem> aListCustomTicksPass1Local = new List<BatchTextDrawItem>(); // For pass 1 and pass 3.
                            axisX.UK.Y = 0;
                            axisX.UK.Height = JS;

                            // UK is passed to YB before LMD. In this call, the list passed third
                            // is aListCustomTicksPass2, not aListCustomTicksPass3.
                            this.QAB.YB(axisX.UK);

                            // Pass 1. Clip first axis draw.
                            this.LMD(axisX, 0, iSwPhase, fPctY, m_viewXY.ADC.Height, 0, axisX.m_dMinimum, axisX.m_dMaximum, bDrawingPass3, bVisibleInVisibleRange, bDrawingPass1, bDrawingPass2, true, ref aListCustomTicksPass1Local, ref aListCustomTicksPass1, ref aListCustomTicksPass2, null);
                            if (aListCustomTicksPass1Local.Count > 0)
                            {
                                // Change clip range for sharing ticks also.
                                int iNewW = axisX.UK.Width;
                                // The rectangle is widened only while the local text items go to
                                // WB. Reversed axes extend it to the left edge at 0; normal axes
                                // extend it to KS.
                                int iNewX = axisX.UK.X;
                                if (axisX.m_bReversed)
                                {
                                    axisX.UK.Width = m_viewXY.m_iMarginLeft + iNewW; // If right < left then left is 0 left.
                                    axisX.UK.X = 0;
                                }
                                else
                                    axisX.UK.Width = KS - iNewX;

                                // The widened UK is used for WB only. The original X and Width are
                                // put back right after, so UK keeps the first part's own bounds
                                // for later use.
                                this.QAB.YB(axisX.UK);

                                this.QAB.WB(aListCustomTicksPass1Local);

                                // Restore.
                                axisX.UK.X = iNewX;
                                axisX.UK.Width = iNewW;
                            }

                            // Rectangle.Empty is passed once the first part is done, before the
                            // second part sets VK.
                            this.QAB.YB(Rectangle.Empty);

                            ExtensionsClass.GB(aListCustomTicksPass1Local);
                        }

                        // Then draw second part (must be always drawn).
                        bool bTruncated = false;
                        // The second part is always attempted. Its pixel start comes from the
                        // scroll position minus the whole range, which is where the value wraps
                        // around.
                        if (axisX.m_bReversed)
                        {
                            // Reversed axis: VK starts at that pixel. If the start minus the gap
                            // would fall left of the canvas, the width becomes the canvas width
                            // minus the gap.
                            int iTmp2 = MathRoutines.RoundToInt(axisX.DRC(axisX.m_dScrollPos - dRange, false));
                            axisX.VK.X = iTmp2;
                            if (iTmp2 - iOffsetPix < rectCanvas.Left)
                            {
                                // Worked example: canvas 50..450 with a 40-pixel gap gives a width
                                // of 360, and bTruncated is recorded for the tick step.
                                axisX.VK.Width = (rectCanvas.Right - rectCanvas.Left) - iOffsetPix;
                                bTruncated = true;
                            }
                            else
                                axisX.VK.Width = rectCanvas.Right - iTmp2;
                        }
                        else
                        {
                            // Normal axis: the second part normally runs from one pixel left of
                            // the canvas up to iTmp.
                            int iTmp = MathRoutines.RoundToInt(axisX.DRC(axisX.m_dScrollPos - dRange, false));
                            // Worked example: KS 500, right margin 50, gap 40 and iTmp 430 give
                            // 470 > 450, which takes the truncated branch.
                            if (iTmp + iOffsetPix > KS - this.m_viewXY.m_iMarginRight)
                            {
                                // With margins 50 and 50, the truncated width is 500 - 40 - 100 =
                                // 360. VK.X is not assigned in this branch and keeps its earlier
                                // value.
                                axisX.VK.Width = KS - iOffsetPix - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;
                                bTruncated = true;
                            }
                            else
                            {
                                // Otherwise, with iTmp 200 and a canvas X of 50, X becomes 49 and
                                // Width becomes 151.
                                axisX.VK.X = rectCanvas.X - 1;
                                axisX.VK.Width = iTmp - axisX.VK.X;
                            }
                        }
                        // As with the first part, a width of zero or less skips the second part.
                        if (axisX.VK.Width > 0)
                        {
                            List<BatchTextDrawItem> aListCustomTicksPass1Local = new List<BatchTextDrawItem>(); // For pass 1 and pass 3.
                            axisX.VK.Y = 0;
                            axisX.VK.Height = JS;

                            // The second part is passed to LMD with part index 1 and the range
                            // shifted up by dRange. With 0..100, that is 100..200.
                            this.QAB.YB(axisX.VK);

                            // Pass 1. Clip second axis draw.
                            this.LMD(axisX, 1, iSwPhase, fPctY, m_viewXY.ADC.Height, 0, axisX.m_dMinimum + dRange, axisX.m_dMaximum + dRange, bDrawingPass3, bVisibleInVisibleRange, bDrawingPass1, bDrawingPass2, true, ref aListCustomTicksPass1Local, ref aListCustomTicksPass1, ref aListCustomTicksPass3, null);
                            if (aListCustomTicksPass1Local.Count > 0)
                            {
                                // Change clip range for sharing ticks also.
                                int iNewW = axisX.VK.Width;
                                int iNewX = axisX.VK.X;
                                // Tick widening for the second part mirrors the first part with
                                // the sides swapped. It applies only when the part was not
                                // truncated.
                                if (axisX.m_bReversed)
                                {
                                    // Reversed and not truncated: the rectangle is stretched from
                                    // its X to KS.
                                    if (bTruncated == false)
                                        axisX.VK.Width = KS - iNewX;
                                    // Else as is (fill from clip x to end).
                                }
                                else
                                {
                                    // Normal and not truncated: the rectangle is stretched to
                                    // start at 0, adding the left margin to the width.
                                    if (bTruncated == false)
                                    {
                                        axisX.VK.X = 0;
                                        axisX.VK.Width = m_viewXY.m_iMarginLeft + iNewW; // If right < left then left is 0 left.
                                    }
                                    // Else as is (fill from 0 x to end with added margin).
                                }

                                // The widened VK is used only for the WB call. The original X and
                                // Width are restored afterwards.
                                this.QAB.YB(axisX.VK);

                                this.QAB.WB(aListCustomTicksPass1Local);

                                // Restore.
                                axisX.VK.X = iNewX;
                                axisX.VK.Width = iNewW;
                            }

                            // The empty rectangle is passed again so that nothing set for the
                            // second part carries over to the next axis.
                            this.QAB.YB(Rectangle.Empty);

                            ExtensionsClass.GB(aListCustomTicksPass1Local);
                        }
                    } // Else phase end
                }
                else
                {
                    // Fixed or Progressive scrolling mode.
                    axisX.UK = m_viewXY.BDC; // Draw XAxis in default draw canvas.

                    // In fixed or progressive mode, UK has just been set to BDC. One local list
                    // collects the text items for every range of this axis.
                    List<BatchTextDrawItem> aListCustomTicksPass1Local = new List<BatchTextDrawItem>();
                    // RectangleF.Empty is passed before any LMD call for this axis.
                    this.QAB.YB(RectangleF.Empty);

                    // Compute Extended X.
                    if (axisX.ZK.A != null && 0 < axisX.ZK.A.Count)
                    {
                        // When ZK.A has ranges, each range is sent to LMD with its own bounds A
                        // and C. The range object itself is also passed as the last argument.
                        for (int iPiecewiseIndex = 0; iPiecewiseIndex < axisX.ZK.A.Count; ++iPiecewiseIndex)
                        {
                            A.FI piecewiseRange = axisX.ZK.A[iPiecewiseIndex];

                            // WK is set to the current range index before each LMD call, so that
                            // call sees the matching index.
                            axisX.WK = iPiecewiseIndex;
                            this.LMD(axisX, 0, 1, fPctY, m_viewXY.ADC.Height, 0, piecewiseRange.A, piecewiseRange.C, bDrawingPass3, bVisibleInVisibleRange, bDrawingPass1, bDrawingPass2, true, ref aListCustomTicksPass1Local, ref aListCustomTicksPass1, ref aListCustomTicksPass3, piecewiseRange);
                        }

                        float fBreakCoord = 0.0f, fBreakEndCoord = 0.0f;
                        ScaleBreak breakRef = null;
                        ScaleBreak breakEndRef = null;
                        // YRC fills the two break references and their coordinates. Only the first
                        // reference is checked afterwards.
                        axisX.YRC(ref breakRef, ref breakEndRef, ref fBreakCoord, ref fBreakEndCoord);
                        // MMD is called only for a break that exists and whose style is not
                        // Hidden.
                        if (breakRef != null && breakRef.m_style != ScaleBreakStyle.Hidden)
                        {
                            this.MMD(axisX, null, breakRef);
                        }
                    }
                    else
                    {
                        // Compute normal X.
                        this.LMD(axisX, 0, 1, fPctY, m_viewXY.ADC.Height, 0, axisX.m_dMinimum, axisX.m_dMaximum, bDrawingPass3, bVisibleInVisibleRange, bDrawingPass1, bDrawingPass2, true, ref aListCustomTicksPass1Local, ref aListCustomTicksPass1, ref aListCustomTicksPass3, null);
                    }

                    // RectangleF.Empty is passed again before the local text items go to WB.
                    this.QAB.YB(RectangleF.Empty);

                    // An axis that produced no local items makes no WB call.
                    if (aListCustomTicksPass1Local.Count > 0)
                        this.QAB.WB(aListCustomTicksPass1Local);

                    // Pass 3.
                    if (0 < aListCustomTicksPass3.Count)
                        this.m_viewXY.SCC.AddRange(aListCustomTicksPass3);

                    // GB receives the local list after its items have been handed off. A new local
                    // list is created on the next iteration.
                    ExtensionsClass.GB(aListCustomTicksPass1Local);
                }
                // Order axes.
                if (GAB)
                {
                    // When GAB is set, per-axis settings are copied from lists indexed by iIndex.
                    // ZZ, AAB, CAB and DAB are used only when they are not empty, so a non-empty
                    // list must cover every axis index.
                    if (ZZ.Count != 0)
                    {
                        var titXL = axisX.m_title;
                        if (null != titXL)
                            titXL.m_enumVertAlign = ZZ[iIndex];
                    }
                    if (AAB.Count != 0)
                    {
                        var rulUnits = axisX.m_units;
                        if (null != rulUnits)
                            rulUnits.m_enumVertAlign = AAB[iIndex];
                    }

                    // WZ and BAB are indexed with no count check, so each must hold at least EAB
                    // entries whenever GAB is set.
                    axisX.m_enumLabelsPos = WZ[iIndex];
                    axisX.m_enumAlignment = BAB[iIndex];

                    var ticksLoc = axisX.m_majorTickStyle;
                    // The major and minor tick styles are updated only when they exist and their
                    // source list has entries.
                    if (ticksLoc != null && 0 < CAB.Count)
                        ticksLoc.m_enumAlignment = CAB[iIndex];

                    ticksLoc = axisX.m_minorTickStyle;
                    if (ticksLoc != null && 0 < DAB.Count)
                        ticksLoc.m_enumAlignment = DAB[iIndex];
                }

                // KEC is called for every axis, whatever its scroll mode and whether GAB is set.
                axisX.KEC();
            }

            // Restore.
            QAB.YB(GDIRectFEmpty);

            // The shared pass-1 list holds items from all axes and goes to WB once, after the
            // empty rectangle is passed.
            if (aListCustomTicksPass1.Count > 0)
                this.QAB.WB(aListCustomTicksPass1);

            ExtensionsClass.GB(aListCustomTicksPass1);

            // The rectangle saved before the loop is passed back to YB.
            QAB.YB(rectClipOld);
        }

        #endregion

        #region Compute for cursors

        // ====================================================================================
        // Compute for cursors
        // ====================================================================================

        private void QLD(AxisX axisX, double dMoveOffsetPercents, double fPixelRange, bool bBehind, int iIndex)
        {
            // A missing cursor list counts as zero cursors, and the method returns at once.
            int iCntCursors = m_viewXY.m_listCursors != null ? m_viewXY.m_listCursors.Count : 0;
            if (iCntCursors < 1)
                return;

            // Cursors are visited from last to first.
            for (int iBeh = iCntCursors - 1; iBeh >= 0; iBeh--)
            {
                LineSeriesCursor cursor = m_viewXY.m_listCursors[iBeh];

                // Draw only behind or in-front (not both, thus behaving like Z-order value).
                if (cursor.m_bBehind != bBehind)
                    continue;

                // XDC runs only while F or H is still null.
                if (cursor.F == null || cursor.H == null)
                    cursor.XDC(m_viewXY);

                // Extract owner.
                if (cursor.MB == null && 0 <= cursor.m_iAssignXAxisIndex)
                {
                    // The owning axis is looked up only when MB is unset and the index is in range
                    // for m_listXAxes. An out-of-range index leaves MB null, and the cursor then
                    // fails the owner check below.
                    if (cursor.m_iAssignXAxisIndex < (m_viewXY.m_listXAxes == null ? 0 : m_viewXY.m_listXAxes.Count))
                        cursor.MB = m_viewXY.m_listXAxes[cursor.m_iAssignXAxisIndex];
                }

                // aTOut is new for each cursor. It collects the tracked points that are later
                // drawn and turned into hit rectangles.
                List<PointInt> aTOut = new List<PointInt>();

                // Only visible cursors owned by this axis get coordinates and drawing. The
                // track-rectangle rebuild at the end of the loop still runs for every other
                // cursor, with an empty aTOut.
                if (cursor.Visible && cursor.MB == axisX)
                {
                    // Compute coordinates.
                    int iDataCoord = 0;
                    float fCoordX = 0;
                    // Inside this block cursor.MB is the same object as axisX, so both branches
                    // call DRC on the same axis. They differ only in which reference is used.
                    if (cursor.LB)
                    {
                        fCoordX = cursor.MB.DRC(cursor.m_dXValue, dMoveOffsetPercents, fPixelRange);
                    }
                    else
                    {
                        fCoordX = axisX.DRC(cursor.m_dXValue, dMoveOffsetPercents, fPixelRange);
                    }
                    // This rounds half up: 12.5 becomes 13 and 12.4 becomes 12. The rounding
                    // happens before any scale-break adjustment, so the tracking solve below uses
                    // this unadjusted pixel.
                    iDataCoord = (int)Math.Floor(fCoordX + 0.5f);

                    // [Scalebreak] adjust points in parallel with DataPattern.Scalebreak.
                    if (ChartTools.JB(fCoordX) && cursor.MB.BRC(iIndex))
                    {
                        // The coordinate is moved to whichever break edge is nearer the value.
                        // With a break from 10 to 20, the value 13 is 3 away from the start and 7
                        // from the end, so the start is used.
                        Arction.Wpf.SemibindableCharting.Axes.ScaleBreak breakX = cursor.MB.ASC(cursor.m_dXValue);
                        if (breakX != null)
                        {
                            if (System.Math.Abs(breakX.m_dBegin - cursor.m_dXValue) < System.Math.Abs(breakX.m_dEnd - cursor.m_dXValue))
                            {
                                fCoordX = cursor.MB.DRC(breakX.m_dBegin, false);
                            }
                            else
                            {
                                fCoordX = cursor.MB.DRC(breakX.m_dEnd, false);
                            }
                        }
                    }

                    // With KS 500 and margins 50 and 30, only coordinates from 50 to 470 continue.
                    // A rejected cursor skips the rest of the loop, including the track-rectangle
                    // rebuild, so its earlier rectangles stay in place.
                    if (ChartTools.JB(fCoordX) || fCoordX < m_viewXY.m_iMarginLeft || fCoordX > KS - m_viewXY.m_iMarginRight)
                        continue;


                    // Compute for tracking.
                    if (cursor.m_enumStyle == CursorStyle.HairCrossTracking ||
                        cursor.m_enumStyle == CursorStyle.PointTracking     ||
                        cursor.m_bSnapToPoints)
                    {
                        // Series are searched only for the two tracking styles or for snapping.
                        // Plain cursors produce no points in aTOut.
                        IList<Arction.Wpf.SemibindableCharting.SeriesXY.PointLineSeriesBase> series = m_viewXY.GetAllLineSeries();
                        // ADC is passed to YB while the series are handled. The rectangle read
                        // here is passed back once all series are done.
                        RectangleF rectClipOld = QAB.XB();
                        QAB.YB(m_viewXY.ADC);

                        // These reference values are passed by ref to OKD for every line series,
                        // so one series can change what the next one sees.
                        bool bAxisReferencePointInit = false;
                        double dAxisReferencePoint = 0;
                        double dAxisReferencePoint2 = cursor.m_dXValue;
                        double dAxisReferencePoint3 = 0;

                        // Line series.
                        foreach (Arction.Wpf.SemibindableCharting.SeriesXY.PointLineSeriesBase ser in series)
                        {
                            // A series must be visible, allow cursor tracking and belong to this X
                            // axis.
                            if (ser.m_bVisible && ser.m_bEnableCursorTracking && ser.MB == axisX)
                            {
                                float fCoordX2 = fCoordX;
                                LineSeriesCoordinateSolveResult res = new LineSeriesCoordinateSolveResult();
                                // Freeform point-line series are skipped, so they add nothing to
                                // aTOut.
                                if (!(ser is Arction.Wpf.SemibindableCharting.SeriesXY.FreeformPointLineSeries)) // Skip freeform.
                                {
                                    res = ser.SolveYCoordAtXCoord(iDataCoord, false);

                                    // OKD gets the solve result and the aTOut list for this line
                                    // series. fCoordX2 is a per-series copy, so the cursor's own
                                    // fCoordX is not changed.
                                    this.OKD(axisX, dMoveOffsetPercents, fPixelRange, cursor, aTOut, ref bAxisReferencePointInit, ref dAxisReferencePoint, dAxisReferencePoint2, ref dAxisReferencePoint3, ser, ref fCoordX2, ref res, true);
                                }
                            }
                        }
                        // High low series.
                        IList<Arction.Wpf.SemibindableCharting.SeriesXY.HighLowSeriesBase> series2 = m_viewXY.GetAllHighLowSeries();
                        // High-low series are solved at the same rounded pixel. Only a result with
                        // status Succeeded is used.
                        foreach (Arction.Wpf.SemibindableCharting.SeriesXY.HighLowSeriesBase ser in series2)
                        {
                            if (ser.m_bVisible && ser.m_bEnableCursorTracking && ser.MB == axisX)
                            {
                                float fCoordX2 = fCoordX;
                                LineSeriesCoordinateSolveResult res = ser.SolveYCoordAtXCoord(iDataCoord, false);
                                if (res.SolveStatus == CoordinateSolveStatus.Succeeded)
                                {
                                    bool bSingle = false;
                                    // Snapping moves this series' X to the nearest data X. Without
                                    // snapping, a result built from a single point sets bSingle
                                    // instead.
                                    if (cursor.m_bSnapToPoints)
                                        fCoordX2 = (float) res.NearestX;
                                    else if (res.PointCount == 1)
                                        bSingle = true; // Project points to vertical center between (coord min and max).

                                    var axisYOfSeries = ser.NB;
                                    
                                    float fCoordBottomA0 = 0;
                                    float fCoordBottomA1 = 0;
                                    // PKD may change fCoordX2 and fills the two bottom
                                    // coordinates, which are used in place of CoordTop and
                                    // CoordBottom when bSingle is set.
                                    this.PKD(ser, ref fCoordX2, res, bSingle, ref fCoordBottomA0, ref fCoordBottomA1, dMoveOffsetPercents, fPixelRange);

                                    #region Hair Cross

                                    // The hair cross draws one horizontal band for area series and
                                    // two bands (top and bottom) for other high-low series.
                                    if (cursor.m_enumStyle == CursorStyle.HairCrossTracking)
                                    {
                                        // Draw hair cross.
                                        float fThickness = 1.0f;
                                        float fY = 0.0f;

                                        // A thin hair cross is always 1 pixel thick. Otherwise the
                                        // cursor's line width is used.
                                        if (cursor.m_bThinHairCross)
                                            fThickness = 1.0f;
                                        else
                                            fThickness = cursor.m_lineStyle.m_fWidth;


                                        System.Drawing.Color col;
                                        // With colour mixing on, the cursor colour and the series
                                        // line colour go to CalculateGradient with 40. Otherwise
                                        // the cursor colour is used unchanged.
                                        if (cursor.m_bHairCrossColorMixing == true)
                                            col = ExtensionsClass.CalculateGradient(cursor.m_lineStyle.m_color, ser.m_lineStyle.m_color, 40);
                                        else
                                            col = cursor.m_lineStyle.m_color;

                                        // For area series, the single band sits 0.5 pixel above
                                        // CoordTop. A thick band is also shifted up by half its
                                        // thickness.
                                        if (ser is Arction.Wpf.SemibindableCharting.SeriesXY.AreaSeries)
                                        {
                                            // Horizontal.
                                            if (cursor.m_bThinHairCross)
                                                fY = res.CoordTop - 0.5f;
                                            else
                                                fY = res.CoordTop - 0.5f - fThickness / 2.0f;

                                            // A single-point result puts the area band at the
                                            // first bottom coordinate minus 0.5, whatever the
                                            // thickness.
                                            if (bSingle)
                                            {
                                                fY = fCoordBottomA0 - 0.5f;
                                            }

                                            // The band spans the horizontal area between the left
                                            // and right margins.
                                            System.Drawing.RectangleF rectLine = new RectangleF((float)m_viewXY.m_iMarginLeft,
                                                fY,
                                                KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight,
                                                fThickness);
                                            this.QAB.ZB(rectLine, col);
                                        }
                                        else
                                        {
                                            // Horizontal.
                                            if (bSingle)
                                            {
                                                // Thick bands are centred on their coordinate: with
                                                // thickness 4 and a coordinate of 100, the band
                                                // covers 98 to 102.
                                                if (cursor.m_bThinHairCross)
                                                    fY = fCoordBottomA1;
                                                else
                                                    fY = fCoordBottomA1 - fThickness / 2.0f;
                                            }
                                            else if (cursor.m_bThinHairCross)
                                                fY = res.CoordTop;
                                            else
                                                fY = res.CoordTop - fThickness / 2.0f;

                                            // This first band marks CoordTop, or the second bottom
                                            // coordinate for a single-point result.
                                            System.Drawing.RectangleF rectLineTop = new RectangleF((float)m_viewXY.m_iMarginLeft,
                                                fY,
                                                KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight,
                                                fThickness);
                                            this.QAB.ZB(rectLineTop, col);

                                            // The same rectangle is reused for the second band and
                                            // only its Y changes. The second band marks
                                            // CoordBottom, or the first bottom coordinate for a
                                            // single point.
                                            if (bSingle)
                                            {
                                                if (cursor.m_bThinHairCross)
                                                    fY = fCoordBottomA0;
                                                else
                                                    fY = fCoordBottomA0 - fThickness / 2.0f;
                                            }
                                            else if (cursor.m_bThinHairCross)
                                                fY = res.CoordBottom;
                                            else
                                                fY = res.CoordBottom - fThickness / 2.0f;
                                            rectLineTop.Y = fY;
                                            this.QAB.ZB(rectLineTop, col);
                                        }
                                    }
                                    #endregion
                              
                                    #region Point Tracking

                                    else if (cursor.m_enumStyle == CursorStyle.PointTracking)
                                    {
                                        // Point tracking adds two points for a HighLowSeries
                                        // (bottom and top) and one point (top) for every other
                                        // high-low series type.
                                        float fCoord = res.CoordBottom;
                                        if (ser is Arction.Wpf.SemibindableCharting.SeriesXY.HighLowSeries)
                                        {
                                            if (bSingle)
                                            {
                                                fCoord = fCoordBottomA0;
                                            }

                                            // The float-to-int casts truncate toward zero, so 12.9
                                            // becomes 12.
                                            aTOut.Add(new PointInt((int)fCoordX2, (int)fCoord));
                                        }

                                        if (bSingle)
                                        {
                                            fCoord = fCoordBottomA1;
                                        }
                                        else
                                        {
                                            fCoord = res.CoordTop;
                                        }

                                        aTOut.Add(new PointInt((int)fCoordX2, (int)fCoord));
                                    }
                                    #endregion


                                }
                            }
                        }
                        // Re-set old clip.
                        QAB.YB(rectClipOld);
                    }

                    #region Solve cursor rectangle

                    // Compute line draw coordinates.
                    int iLineDataCoordTop = 0;
                    // A full-height cursor spans 0 to JS. Otherwise it spans ADC.Height starting
                    // at the top margin.
                    int iLineDataCoordHeight = JS;
                    if (cursor.m_bFullHeight == false)
                    {
                        iLineDataCoordTop = m_viewXY.m_iMarginTop;
                        iLineDataCoordHeight = m_viewXY.ADC.Height;
                    }
                    // Worked example: fCoordX 100 and width 3 give 98.5 + 0.5 = 99, so the
                    // rectangle covers 99 to 102.
                    float fLineDataCoordX = MathRoutines.RoundToInt((fCoordX - cursor.m_lineStyle.m_fWidth / 2.0f) + 0.5f);
                    // m_rectVerticalLine is set on every visible, in-range cursor, before any
                    // hover check.
                    cursor.m_rectVerticalLine = new RectangleF(fLineDataCoordX, iLineDataCoordTop,
                        cursor.m_lineStyle.m_fWidth, iLineDataCoordHeight);

                    #endregion

                    #region [Mouse over] Draw line, track points

                    // [Mouse over]: Draw line.
                    if ((cursor.I == MouseItemBase.ObjectMouseState.IdleMouseOver ||
                        cursor.I == MouseItemBase.ObjectMouseState.Drag) &&
                        cursor.m_mouseHighlight != MouseOverHighlight.None)
                    {
                        System.Drawing.Color.FromArgb(255, (int) cursor.m_lineStyle.m_color.R, (int) cursor.m_lineStyle.m_color.G,
                            (int) cursor.m_lineStyle.m_color.B);

                        // Solve mouse-over color.
                        System.Drawing.Color clLine = cursor.m_lineStyle.m_color;
                        // Simple highlight passes the line colour to CalculateGradient with white
                        // at the same alpha and 50. Blink increments IS and uses UR in place of
                        // white.
                        if (cursor.m_mouseHighlight == MouseOverHighlight.Simple)
                            clLine = ExtensionsClass.CalculateGradient(cursor.m_lineStyle.m_color, System.Drawing.Color.FromArgb(cursor.m_lineStyle.m_color.A, System.Drawing.Color.White), 50);
                        else if (cursor.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                            ++IS;

                            clLine = ExtensionsClass.CalculateGradient(cursor.m_lineStyle.m_color, UR, 50);
                        }

                        // Draw line.
                        LineStyle lineStyle = new LineStyle(null);
                        // A separate LineStyle carries the highlight colour, so cursor.m_lineStyle
                        // itself is not changed. All other line settings are copied over.
                        lineStyle.m_color = clLine;
                        lineStyle.m_enumAntiAliasing = cursor.m_lineStyle.m_enumAntiAliasing;
                        lineStyle.KBB = cursor.m_lineStyle.KBB;
                        lineStyle.m_enumPattern = cursor.m_lineStyle.m_enumPattern;
                        lineStyle.m_fWidth = cursor.m_lineStyle.m_fWidth;
                        lineStyle.m_iPatternScale = cursor.m_lineStyle.m_iPatternScale;

                        // The line runs through the centre of m_rectVerticalLine. In the example
                        // above that is 99 + 1.5 = 100.5, from the rectangle's top to its bottom.
                        float fX = cursor.m_rectVerticalLine.Left + cursor.m_lineStyle.m_fWidth / 2.0f;
                        var data = this.QAB.SB(new PointFloat[] { new PointFloat(fX, cursor.m_rectVerticalLine.Top), new PointFloat(fX, cursor.m_rectVerticalLine.Bottom) }, true, lineStyle, false);
                        this.QAB.HB(data, true);

                        // The temporary style is disposed only after SB and HB have used it.
                        lineStyle.Dispose();

                        // Draw track points. Only for point tracking mode.
                        if (cursor.m_enumStyle == CursorStyle.PointTracking)
                        {
                            RectangleF rectClipOld;
                            // ADC is passed while track points are drawn. The rectangle read here
                            // is passed back afterwards.
                            rectClipOld = QAB.XB();
                            QAB.YB(m_viewXY.ADC);

                            // Set color as mouse-over color and call self.
                            System.Drawing.Color clFill1 = cursor.m_pointStyle.m_color1;
                            System.Drawing.Color clFill2 = cursor.m_pointStyle.m_color2;
                            System.Drawing.Color clFill3 = cursor.m_pointStyle.m_color3;
                            System.Drawing.Color clBorder = cursor.m_pointStyle.m_colorBorder;
                            System.Drawing.Color clBmpTint = cursor.m_pointStyle.m_colorBitmapImageTint;

                            // The cursor's own point style is changed in place so that TC receives
                            // the lightened colours. The saved values must be put back, or each
                            // hover frame would lighten them again.
                            cursor.m_pointStyle.m_color1 = ExtensionsClass.CalculateGradient(cursor.m_pointStyle.m_color1, System.Drawing.Color.FromArgb(cursor.m_pointStyle.m_color1.A, System.Drawing.Color.White), 50);
                            cursor.m_pointStyle.m_color2 = ExtensionsClass.CalculateGradient(cursor.m_pointStyle.m_color2, System.Drawing.Color.FromArgb(cursor.m_pointStyle.m_color2.A, System.Drawing.Color.White), 50);
                            cursor.m_pointStyle.m_color3 = ExtensionsClass.CalculateGradient(cursor.m_pointStyle.m_color3, System.Drawing.Color.FromArgb(cursor.m_pointStyle.m_color3.A, System.Drawing.Color.White), 50);
                            cursor.m_pointStyle.m_colorBorder = ExtensionsClass.CalculateGradient(cursor.m_pointStyle.m_colorBorder, System.Drawing.Color.FromArgb(cursor.m_pointStyle.m_colorBorder.A, System.Drawing.Color.White), 50);
                            cursor.m_pointStyle.m_colorBitmapImageTint = System.Drawing.Color.Gray;

                            // One KC call is made for each collected track point at its integer
                            // position.
                            foreach (PointInt t in aTOut)
                            {
                                this.QAB.KC(ExtensionsClass.TC(cursor.m_pointStyle), t.X, t.Y);
                            }

                            // All five saved colours are restored. This includes the bitmap tint,
                            // which was replaced with Gray.
                            cursor.m_pointStyle.m_color1 = clFill1;
                            cursor.m_pointStyle.m_color2 = clFill2;
                            cursor.m_pointStyle.m_color3 = clFill3;
                            cursor.m_pointStyle.m_colorBorder = clBorder;
                            cursor.m_pointStyle.m_colorBitmapImageTint = clBmpTint;

                            QAB.YB(rectClipOld);
                        }
                    }
                    #endregion

                    #region Draw Line, Draw track points

                    else //[Mouse over] else (No mouse over)
                    {
                        // Draw line.
                        float fX = cursor.m_rectVerticalLine.Left + cursor.m_lineStyle.m_fWidth / 2.0f;

                        // Without hover, the cursor's own line style is passed straight to SB.
                        var data = this.QAB.SB(new PointFloat[] { new PointFloat(fX, cursor.m_rectVerticalLine.Top), new PointFloat(fX, cursor.m_rectVerticalLine.Bottom) }, true, cursor.m_lineStyle, false);
                        this.QAB.HB(data, true);

                        // Draw track points. Only for point tracking mode.
                        if (cursor.m_enumStyle == CursorStyle.PointTracking)
                        {
                            RectangleF rectClipOld;
                            rectClipOld = QAB.XB();
                            // ADC is passed while track points are drawn, and the previous
                            // rectangle is passed back afterwards.
                            QAB.YB(m_viewXY.ADC);

                            foreach (PointInt t in aTOut)
                            {
                                this.QAB.KC(ExtensionsClass.TC(cursor.m_pointStyle), t.X, t.Y);
                            }

                            QAB.YB(rectClipOld);
                        }
                    }

                    #endregion
                }

                #region [Mouse handling] Solve track point rectangles

                // Solve track point rectangles.
                cursor.m_listTrackPointRectangles.Clear();
                // The hit rectangles are rebuilt from scratch each time, one per entry in aTOut,
                // with the point border width as padding on every side.
                float fPadding = cursor.m_pointStyle.m_fBorderWidth;
                foreach (PointInt t in aTOut)
                {
                    // Solve relative rectangle.
                    RectangleF rectTmp2;
                    // Worked example: width 9, height 9 and border 1 give an 11 by 11 rectangle.
                    // It starts 5.5 left of and 5.5 above the point.
                    if (cursor.m_pointStyle.m_enumShape == Shape.Flag || cursor.m_pointStyle.m_enumShape == Shape.FlagLightning)
                    {
                        float xOff = - cursor.m_pointStyle.m_fHeight / 2.0f;
                        float yOff = cursor.m_pointStyle.m_fWidth / 2.0f + cursor.m_pointStyle.m_fBodyThickness / 2.0f;
                        
                        // For flag shapes, half the width plus half the body thickness is added to
                        // X, and half the height is subtracted from Y. This offsets the rectangle
                        // to the right and upward.
                        rectTmp2 = new RectangleF(t.X - cursor.m_pointStyle.m_fWidth / 2.0f - fPadding + yOff,
                            t.Y - cursor.m_pointStyle.m_fHeight / 2.0f - fPadding + xOff,
                            cursor.m_pointStyle.m_fWidth + 2 * fPadding, cursor.m_pointStyle.m_fHeight + 2 * fPadding);
                    }
                    else
                    {
                        rectTmp2 = new RectangleF(t.X - cursor.m_pointStyle.m_fWidth / 2.0f - fPadding,
                            t.Y - cursor.m_pointStyle.m_fHeight / 2.0f - fPadding,
                            cursor.m_pointStyle.m_fWidth + 2 * fPadding, cursor.m_pointStyle.m_fHeight + 2 * fPadding);
                    }

                    // Save relative rectangle.
                    cursor.m_listTrackPointRectangles.Add(rectTmp2);
                }
                #endregion
            }
        }
        #endregion

        #region Compute for markers

        /// <summary>
        /// Handles the event markers bound to this X axis, or markers not bound to any X axis.
        /// Their text items are sorted into three lists by clip rule, and each list goes to WB
        /// after the loop.
        /// </summary>
        private void RLD(Arction.Wpf.SemibindableCharting.Axes.AxisX axisX, double dMoveOffsetPercents, double fPixelRange, int iIndex)
        {
            // Return if no markers available.
            if (m_viewXY.m_listChartEventMarkers == null ||
                m_viewXY.m_listChartEventMarkers.Count < 1)
                return;

            float fCoordX, fCoordY;

            // Pass 1: Draw axis normal clip.
            List<BatchTextDrawItem> aListCustomTicksPass1 = new List<BatchTextDrawItem>();
            // Pass 2: Draw clipped via whole graph.
            List<BatchTextDrawItem> aListCustomTicksPass2 = new List<BatchTextDrawItem>(9);
            // Pass 3: Draw clipped via axis.
            List<BatchTextDrawItem> aListCustomTicksPass3 = new List<BatchTextDrawItem>();

            // rectCurrClip is what XB returns on entry. rectCurrClipInt is its overlap with BDC,
            // which is RectangleF.Empty when the two do not overlap.
            var rectCurrClip = QAB.XB();
            var rectCurrClipInt = RectangleF.Intersect(m_viewXY.BDC, rectCurrClip);

            IList<Arction.Wpf.SemibindableCharting.EventMarkers.ChartEventMarker> markers = m_viewXY.m_listChartEventMarkers;
            if (markers == null)
                markers = A.ZB<Arction.Wpf.SemibindableCharting.EventMarkers.ChartEventMarker>.A;
            Arction.Wpf.SemibindableCharting.Axes.AxisY yAxis;
            Arction.Wpf.SemibindableCharting.Axes.AxisY yAxis2;
            // XDC runs only for X-bound markers whose MB is still null. Hidden markers are then
            // skipped.
            foreach (Arction.Wpf.SemibindableCharting.EventMarkers.ChartEventMarker marker in markers)
            {
                if (marker.MB == null && marker.m_bBindToXAxis)
                    marker.XDC(m_viewXY);

                // An X-bound marker must belong to this axis and pass GSC for its X value.
                // Otherwise the marker is skipped.
                if (marker.m_bVisible == false)
                    continue;
                // Skip below X range markers
                if (marker.m_bBindToXAxis)
                {
                    // Skip if assigned to another axis.
                    if (marker.MB != axisX)
                        continue;

                    // Skip marker if X not inside axis' range and clip if is set.
                    if (Arction.Wpf.SemibindableCharting.Axes.AxisX.GSC(axisX, 0, marker.m_dXValue, marker.m_bClipInsideXRange) == false)
                        continue;

                    // Markers not bound to the X axis start at X 0 and depend on the offset and
                    // the LB branch below for their horizontal place.
                    fCoordX = axisX.DRC(marker.m_dXValue, dMoveOffsetPercents, fPixelRange);
                }
                else
                {
                    fCoordX = 0;
                }
                // compute Y coordinate
                switch (marker.m_enumVertPosition)
                {
                    case ChartEventMarkerVerticalPosition.Top:
                        fCoordY = 0;
                        break;
                    case ChartEventMarkerVerticalPosition.GraphTop:
                        fCoordY = m_viewXY.m_iMarginTop;
                        break;
                    case ChartEventMarkerVerticalPosition.GraphCenter:
                        // Worked example: JS 400, bottom margin 40 and top margin 20 give (400 -
                        // 40 + 20) / 2 = 190.
                        fCoordY = (JS - m_viewXY.m_iMarginBottom + m_viewXY.m_iMarginTop) / 2f;
                        break;
                    case ChartEventMarkerVerticalPosition.GraphBottom:
                        fCoordY = JS - m_viewXY.m_iMarginBottom;
                        break;
                    case ChartEventMarkerVerticalPosition.Bottom:
                        fCoordY = JS;
                        break;
                    default:
                        // Any value not listed falls back to the same centre as GraphCenter.
                        fCoordY = (JS - m_viewXY.m_iMarginBottom + m_viewXY.m_iMarginTop) / 2f;
                        break;
                }

                if (marker.LB)
                {
                    // When LB is set, the computed coordinates are replaced. If BS equals A.RC.C,
                    // both come from KB through the axes, and the first Y axis is used when NB is
                    // null; that needs at least one Y axis.
                    if (BS == A.RC.C)
                    {
                        yAxis = marker.NB;
                        if (yAxis == null)
                            yAxis = m_viewXY.m_listYAxes[0];

                        fCoordX = axisX.ValueToCoord(marker.KB.X, true);
                        fCoordY = yAxis.DRC(marker.KB.Y);
                    }
                    else
                    {
                        // Otherwise X comes from KB only for X-bound markers, and Y comes from KB
                        // only when NB is set. The sums subtract m_offset, and since the offset is
                        // added back below, it has no net effect on those values.
                        if (marker.m_bBindToXAxis)
                            fCoordX = axisX.ValueToCoord(marker.KB.X, true);
                        else
                            fCoordX = marker.Q + marker.U - marker.m_offset.m_iX + marker.WM; // no scroll-bar adjust
                        yAxis2 = marker.NB;
                        if (yAxis2 != null)
                        {
                            fCoordY = yAxis2.DRC(marker.KB.Y);
                        }
                        else
                        {
                            fCoordY = marker.T + marker.V - marker.m_offset.m_iY + marker.XM; // no scroll-bar adjust
                        }
                    }
                }

                // The marker offset is added to both coordinates in every path, including markers
                // whose LB is not set.
                fCoordX += marker.m_offset.m_iX;
                fCoordY += marker.m_offset.m_iY;

                // Arrange.
                if (marker.m_bClipInsideGraph)
                {
                    // Markers clipped inside the graph use the overlap rectangle and go to the
                    // pass-3 list. The last argument is true here.
                    QAB.YB(rectCurrClipInt);
                    this.SLD<PointShapeStyle>(fCoordX, fCoordY, marker, 0, ref aListCustomTicksPass3, marker.m_bClipInsideXRange || marker.m_bClipInsideGraph);
                    QAB.YB(rectCurrClip);
                }
                else if (false == marker.m_bClipInsideXRange)
                {
                    // Markers with neither clip flag use the empty rectangle and go to pass 1. The
                    // last argument is false here.
                    QAB.YB(RectangleF.Empty);
                    this.SLD<PointShapeStyle>(fCoordX, fCoordY, marker, 0, ref aListCustomTicksPass1, marker.m_bClipInsideXRange || marker.m_bClipInsideGraph);
                    QAB.YB(rectCurrClip);
                }
                else
                {
                    // The remaining case, clipped to the X range only, keeps the entry rectangle
                    // and goes to pass 2.
                    QAB.YB(rectCurrClip);
                    this.SLD<PointShapeStyle>(fCoordX, fCoordY, marker, 0, ref aListCustomTicksPass2, marker.m_bClipInsideXRange || marker.m_bClipInsideGraph);
                }
            }

            // The lists are sent in pass order 1, 2, 3. Each one is sent with the same rectangle
            // that was used when its markers were handled.
            if (0 < aListCustomTicksPass1.Count)
            {
                QAB.YB(RectangleF.Empty);
                QAB.WB(aListCustomTicksPass1);
                QAB.YB(rectCurrClip);
            }
            if (0 < aListCustomTicksPass2.Count)
            {
                // Pass 2 leaves rectCurrClip in place after WB, so no restore is needed.
                QAB.YB(rectCurrClip);
                QAB.WB(aListCustomTicksPass2);
            }
            if (0 < aListCustomTicksPass3.Count)
            {
                // Pass 3 uses the overlap rectangle and then passes rectCurrClip back, as it was
                // on entry.
                QAB.YB(rectCurrClipInt);
                QAB.WB(aListCustomTicksPass3);
                QAB.YB(rectCurrClip);
            }
        }
        #endregion
        #endregion
    }
    #endregion
}
