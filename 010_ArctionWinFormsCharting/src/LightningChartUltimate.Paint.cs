using System;
using System.Collections.Generic;
using System.Drawing;

using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.EventMarkers;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting
{
    public sealed partial class LightningChartUltimate
    {
        /// <summary>
        /// Runs one pass over all X axes. The view's RT list is emptied first, so after the pass it
        /// holds only the items moved in during this pass.
        /// </summary>
        void PaintDataViews()
        {
            // These three constants are passed unchanged into every IBD call below, so each axis
            // layout gets the same label, recalculation and draw-behind flags.
            const bool bWorldContentsRecalcStatus = true;
            const bool bDrawLabels = true;
            const bool bDrawBehindPredifined = false;

            this.m_viewXY.RT.Clear();

            // Temp2 lives for the whole pass and collects items from every axis; it is drawn only
            // once, after the loop. Temp4 is emptied into m_viewXY.RT after each non-sweeping or
            // single-range axis, so it starts each such axis empty.
            List<BatchTextDrawItem> m_cListOfIndividualTextPaintCommandsTemp2 = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> m_cListOfIndividualTextPaintCommandsTemp3 = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> m_cListOfIndividualTextPaintCommandsTemp4 = new List<BatchTextDrawItem>();

            // The rectangle read here, before any GN.YB call in this method, is handed back to
            // GN.YB as the last step, so the caller sees it unchanged.
            RectangleF dbgRegionRef = GN.XB();

            // KM and UM are read in parallel by the same index, and the loop runs TM times, so
            // both are indexed for every value from 0 up to TM minus one.
            for (int iXAxis = 0; iXAxis < TM; iXAxis++)
            {
                AxisX m_cAxisStateXTemp = KM[iXAxis];
                float m_fAxisStateXTemp = UM[iXAxis];

                if (m_cAxisStateXTemp != null)
                {
                    // YEC is called before the axis is laid out and QEC at the end of each
                    // iteration, so every axis in the loop gets both calls in that order.
                    m_cAxisStateXTemp.YEC(m_viewXY);
                }

                bool bDrawBehindPredifinedMonoFill = m_cAxisStateXTemp.QME(m_viewXY);

                // A sweeping axis is drawn as one range while the scroll position is still short
                // of the gap at the end of the range, and as two ranges once it has entered that
                // gap.
                if (m_cAxisStateXTemp.m_enumScrollMode == XAxisScrollMode.Sweeping)
                {
                    // Mode 1 means a single range; mode 2 means the view is split into the main
                    // range and the sweeping range. The chosen mode is also passed to IBD.
                    int iSweepingAxisStateRenderMode = 1;

                    // Example: minimum 0, maximum 100 and a gap of 10 percent give a range of 100
                    // and a gap of 10 in axis units, so any scroll position above 90 switches to
                    // mode 2.
                    double m_dSweepingAxisStateRange = m_cAxisStateXTemp.m_dMaximum - m_cAxisStateXTemp.m_dMinimum;
                    double m_dSweepingAxisStateGap = (m_cAxisStateXTemp.m_dSweepingGapPercents * m_dSweepingAxisStateRange) / 100.0;

                    if(m_cAxisStateXTemp.m_dScrollPos > m_cAxisStateXTemp.m_dMaximum - m_dSweepingAxisStateGap)
                        iSweepingAxisStateRenderMode = 2;

                    if (iSweepingAxisStateRenderMode == 1)
                    {
                        //Normal one-range X-AxisState-layout

                        GN.YB(this.GDIRectFEmpty);

                        // The per-call list holds items that are drawn right after this IBD call,
                        // unlike Temp2, which waits for the end of the loop.
                        List<BatchTextDrawItem> m_cListOfIndividualTextPaintCommandsTemp = new List<BatchTextDrawItem>();

                        IBD(
                            m_cAxisStateXTemp,
                            0,
                            iSweepingAxisStateRenderMode,
                            m_fAxisStateXTemp,
                            m_viewXY.ZT.Height,
                            0,
                            m_cAxisStateXTemp.m_dMinimum,
                            m_cAxisStateXTemp.m_dMaximum,
                            bDrawLabels,
                            bDrawBehindPredifinedMonoFill,
                            bWorldContentsRecalcStatus,
                            bDrawBehindPredifined,
                            true,
                            ref m_cListOfIndividualTextPaintCommandsTemp,
                            ref m_cListOfIndividualTextPaintCommandsTemp2,
                            ref m_cListOfIndividualTextPaintCommandsTemp4,
                            null);

                        // Items are drawn only if IBD produced any; the list is then handed to
                        // ExtensionsClass.FB whether or not it was drawn.
                        if (m_cListOfIndividualTextPaintCommandsTemp.Count > 0)
                        {
                            GN.WB(m_cListOfIndividualTextPaintCommandsTemp);
                        }

                        // Moving Temp4 into RT and clearing it keeps the items of one axis from
                        // being added again when the next axis reuses the same list.
                        if (0 < m_cListOfIndividualTextPaintCommandsTemp4.Count)
                        {
                            this.m_viewXY.RT.AddRange(m_cListOfIndividualTextPaintCommandsTemp4);
                            m_cListOfIndividualTextPaintCommandsTemp4.Clear();
                        }

                        ExtensionsClass.FB<BatchTextDrawItem>(m_cListOfIndividualTextPaintCommandsTemp);
                    }
                    else
                    {
                        //Split X-AxisState-layout to main range AND to sweeping range

                        double m_dRealOffsetMainFromRange = m_cAxisStateXTemp.m_dScrollPos - m_dSweepingAxisStateRange + m_dSweepingAxisStateGap;

                        // The gap percentage is turned into pixels over the space between the left
                        // and right margins. Example: au of 800, margins 50 and 30 and a 10
                        // percent gap give (800 - 50 - 30) * 10 / 100 = 72 pixels.
                        int m_iSweepingRangeGapPerecentsInPixels = MathRoutines.RoundToInt((au - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * m_cAxisStateXTemp.m_dSweepingGapPercents / 100.0);

                        // A copy of the view rectangle is kept so the reversed branches can use
                        // its X, Left and Right while MYB and NYB are being rewritten.
                        Rectangle m_viewRectF = m_viewXY.ZT;

                        //Main one-range X-AxisState-layout

                        if (m_cAxisStateXTemp.m_bReversed == false)
                        {
                            // The main range starts at the pixel of scroll position minus range
                            // plus gap. With the numbers above and a scroll position of 95 this is
                            // 95 - 100 + 10 = 5 axis units, and it runs to au minus the right
                            // margin, the +1 including that last pixel.
                            m_cAxisStateXTemp.MYB.X = MathRoutines.RoundToInt(m_cAxisStateXTemp.XMD(m_dRealOffsetMainFromRange, false));
                            m_cAxisStateXTemp.MYB.Width = (au - m_viewXY.m_iMarginRight) - m_cAxisStateXTemp.MYB.X + 1;
                        }
                        else
                        {
                            // When reversed the main range starts just left of the view rectangle
                            // and ends at the pixel of that same start value, measured from the
                            // left margin.
                            m_cAxisStateXTemp.MYB.X = m_viewRectF.X - 1;
                            m_cAxisStateXTemp.MYB.Width = MathRoutines.RoundToInt(m_cAxisStateXTemp.XMD(m_dRealOffsetMainFromRange, false) - m_viewXY.m_iMarginLeft);
                        }

                        // If the split point falls at or past the edge the main range has no
                        // width, and neither IBD nor any drawing is done for it.
                        if (m_cAxisStateXTemp.MYB.Width > 0)
                        {
                            List<BatchTextDrawItem> m_cListOfIndividualTextPaintCommandsTemp = new List<BatchTextDrawItem>();

                            // The main range rectangle always spans Y from 0 down to at, whatever
                            // the view's top and bottom margins are.
                            m_cAxisStateXTemp.MYB.Y = 0;
                            m_cAxisStateXTemp.MYB.Height = at;

                            // The main range rectangle is handed to GN.YB before IBD, so IBD runs
                            // with MYB in place as the current rectangle; GN.YB gets
                            // Rectangle.Empty once this range is finished.
                            GN.YB(m_cAxisStateXTemp.MYB);

                            // Segment index 0 marks the main range; the sweeping range below uses
                            // 1. The bounds are the axis's own minimum and maximum.
                            IBD(
                                m_cAxisStateXTemp,
                                0,
                                iSweepingAxisStateRenderMode,
                                m_fAxisStateXTemp,
                                m_viewXY.ZT.Height,
                                0,
                                m_cAxisStateXTemp.m_dMinimum,
                                m_cAxisStateXTemp.m_dMaximum,
                                bDrawLabels,
                                bDrawBehindPredifinedMonoFill,
                                bWorldContentsRecalcStatus,
                                bDrawBehindPredifined,
                                true,
                                ref m_cListOfIndividualTextPaintCommandsTemp,
                                ref m_cListOfIndividualTextPaintCommandsTemp2,
                                ref m_cListOfIndividualTextPaintCommandsTemp3,
                                null);

                            // For the text items only, the rectangle is widened: to reach au when
                            // not reversed, or to start at 0 and include the left margin when
                            // reversed, so labels near the edge lie inside it. X and Width are
                            // saved first and put back after GN.WB, so MYB keeps the range bounds
                            // for code that reads it later.
                            if (m_cListOfIndividualTextPaintCommandsTemp.Count > 0)
                            {
                                int m_nSaveMainWidth = m_cAxisStateXTemp.MYB.Width;
                                int m_nSaveMainX = m_cAxisStateXTemp.MYB.X;

                                if (m_cAxisStateXTemp.m_bReversed == false)
                                {
                                    m_cAxisStateXTemp.MYB.Width = au - m_nSaveMainX;
                                }
                                else
                                {
                                    m_cAxisStateXTemp.MYB.Width = m_viewXY.m_iMarginLeft + m_nSaveMainWidth;
                                    m_cAxisStateXTemp.MYB.X = 0;
                                }

                                GN.YB(m_cAxisStateXTemp.MYB);

                                GN.WB(m_cListOfIndividualTextPaintCommandsTemp);

                                m_cAxisStateXTemp.MYB.X = m_nSaveMainX;
                                m_cAxisStateXTemp.MYB.Width = m_nSaveMainWidth;
                            }

                            GN.YB(Rectangle.Empty);

                            ExtensionsClass.FB<BatchTextDrawItem>(m_cListOfIndividualTextPaintCommandsTemp);
                        }


                        //Sweeping one-range X-AxisState-layout

                        bool m_bSweepRangeFullWidthPainting = false;

                        // The sweeping range ends at the pixel of scroll position minus one range;
                        // in the example that is 95 - 100 = -5 axis units on the unshifted scale.
                        if (m_cAxisStateXTemp.m_bReversed == false)
                        {
                            int m_nSweepFrom = MathRoutines.RoundToInt(m_cAxisStateXTemp.XMD(m_cAxisStateXTemp.m_dScrollPos - m_dSweepingAxisStateRange, false));

                            // If that end plus the gap in pixels goes past au minus the right
                            // margin, the sweeping range takes the full width less the gap and is
                            // flagged as full-width; the flag changes how the rectangle is widened
                            // for text later.
                            if (m_nSweepFrom + m_iSweepingRangeGapPerecentsInPixels > (au - m_viewXY.m_iMarginRight))
                            {
                                // Only Width is set in this branch; NYB.X keeps whatever value it
                                // already held.
                                m_cAxisStateXTemp.NYB.Width = au - m_iSweepingRangeGapPerecentsInPixels - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight;
                                m_bSweepRangeFullWidthPainting = true;
                            }
                            else
                            {
                                // Otherwise the sweeping range runs from just left of the view
                                // rectangle up to the computed end pixel.
                                m_cAxisStateXTemp.NYB.X = m_viewRectF.X - 1;
                                m_cAxisStateXTemp.NYB.Width = m_nSweepFrom - m_cAxisStateXTemp.NYB.X;
                            }
                        }
                        else
                        {
                            // When reversed the sweeping range starts at the end pixel and runs
                            // right; if the gap would reach past the view's left edge it is made
                            // full-width less the gap, else it runs to the view's right edge.
                            int m_nSweepFrom = MathRoutines.RoundToInt(m_cAxisStateXTemp.XMD(m_cAxisStateXTemp.m_dScrollPos - m_dSweepingAxisStateRange, false));

                            m_cAxisStateXTemp.NYB.X = m_nSweepFrom;

                            if (m_viewRectF.Left > (m_nSweepFrom - m_iSweepingRangeGapPerecentsInPixels))
                            {
                                m_cAxisStateXTemp.NYB.Width = m_viewRectF.Right - m_viewRectF.Left - m_iSweepingRangeGapPerecentsInPixels;
                                m_bSweepRangeFullWidthPainting = true;
                            }
                            else
                            {
                                m_cAxisStateXTemp.NYB.Width = m_viewRectF.Right - m_nSweepFrom;
                            }
                        }

                        // As with the main range, a zero or negative width skips IBD and drawing
                        // for the sweeping range.
                        if (m_cAxisStateXTemp.NYB.Width > 0)
                        {
                            List<BatchTextDrawItem> m_cListOfIndividualTextPaintCommandsTemp = new List<BatchTextDrawItem>();

                            m_cAxisStateXTemp.NYB.Y = 0;
                            m_cAxisStateXTemp.NYB.Height = at;

                            GN.YB(m_cAxisStateXTemp.NYB);

                            // The sweeping range is passed as segment 1, with both bounds moved up
                            // by one full range. Example: bounds 0 and 100 become 100 and 200, so
                            // values past the old maximum are laid out on the new sweep.
                            IBD(
                                m_cAxisStateXTemp,
                                1,
                                iSweepingAxisStateRenderMode,
                                m_fAxisStateXTemp,
                                m_viewXY.ZT.Height,
                                0,
                                m_cAxisStateXTemp.m_dMinimum + m_dSweepingAxisStateRange,
                                m_cAxisStateXTemp.m_dMaximum + m_dSweepingAxisStateRange,
                                bDrawLabels,
                                bDrawBehindPredifinedMonoFill,
                                bWorldContentsRecalcStatus,
                                bDrawBehindPredifined,
                                true,
                                ref m_cListOfIndividualTextPaintCommandsTemp,
                                ref m_cListOfIndividualTextPaintCommandsTemp2,
                                ref m_cListOfIndividualTextPaintCommandsTemp4,
                                null);

                            if (m_cListOfIndividualTextPaintCommandsTemp.Count > 0)
                            {
                                int m_nSweepSaveWidth = m_cAxisStateXTemp.NYB.Width;
                                int m_nSweepSaveX = m_cAxisStateXTemp.NYB.X;

                                // Widening for text is done only when the range is not full-width:
                                // reversed ranges stretch to au, others start at 0 and include the
                                // left margin. X and Width are restored after GN.WB.
                                if (m_cAxisStateXTemp.m_bReversed == true)
                                {
                                    if (m_bSweepRangeFullWidthPainting == false)
                                    {
                                        m_cAxisStateXTemp.NYB.Width = au - m_nSweepSaveX;
                                    }
                                }
                                else
                                {
                                    if (m_bSweepRangeFullWidthPainting == false)
                                    {
                                        m_cAxisStateXTemp.NYB.X = 0;
                                        m_cAxisStateXTemp.NYB.Width = m_viewXY.m_iMarginLeft + m_nSweepSaveWidth;
                                    }
                                }

                                GN.YB(m_cAxisStateXTemp.NYB);

                                GN.WB(m_cListOfIndividualTextPaintCommandsTemp);

                                m_cAxisStateXTemp.NYB.X = m_nSweepSaveX;
                                m_cAxisStateXTemp.NYB.Width = m_nSweepSaveWidth;
                            }

                            // Rectangle.Empty is handed to GN.YB once each range is finished, so
                            // the next range or axis does not start with this range's rectangle.
                            GN.YB(Rectangle.Empty);

                            ExtensionsClass.FB<BatchTextDrawItem>(m_cListOfIndividualTextPaintCommandsTemp);
                        }
                    }
                }
                else
                {
                    //Normal X-AxisState-layout

                    m_cAxisStateXTemp.MYB = m_viewXY.AU;

                    // For a non-sweeping axis MYB is first set to the view's AU rectangle, then a
                    // single list gathers the text items of all its segments.
                    List<BatchTextDrawItem> m_cListOfIndividualTextPaintCommandsTemp = new List<BatchTextDrawItem>();

                    GN.YB(RectangleF.Empty);


                    // When RYB.A has entries, IBD runs once per entry in order, with OYB set to
                    // that entry's index before each call; the entry's A and C take the places
                    // where a plain axis passes m_dMinimum and m_dMaximum, and the entry itself is
                    // the last argument.
                    if (m_cAxisStateXTemp.RYB.A != null && 0 < m_cAxisStateXTemp.RYB.A.Count)
                    {
                        for (int iSplitBounds = 0; iSplitBounds < m_cAxisStateXTemp.RYB.A.Count; iSplitBounds++)
                        {
                            var m_splitBoundsOutput = m_cAxisStateXTemp.RYB.A[iSplitBounds];

                            m_cAxisStateXTemp.OYB = iSplitBounds;

                            IBD(
                                m_cAxisStateXTemp,
                                0,
                                1,
                                m_fAxisStateXTemp,
                                m_viewXY.ZT.Height,
                                0,
                                m_splitBoundsOutput.A,
                                m_splitBoundsOutput.C,
                                bDrawLabels,
                                bDrawBehindPredifinedMonoFill,
                                bWorldContentsRecalcStatus,
                                bDrawBehindPredifined,
                                true,
                                ref m_cListOfIndividualTextPaintCommandsTemp,
                                ref m_cListOfIndividualTextPaintCommandsTemp2,
                                ref m_cListOfIndividualTextPaintCommandsTemp4,
                                m_splitBoundsOutput);
                        }

                        // CME fills these four values by reference. Only the left scale break is
                        // used here: JBD is called for it when it is present and its style is not
                        // None.
                        float m_pLeftAxisOffset;
                        float m_pRightAxisOffset;
                        Arction.WinForms.Charting.Axes.ScaleBreak m_pLeftAxisScaleBreak;
                        Arction.WinForms.Charting.Axes.ScaleBreak m_pRightAxisScaleBreak;

                        m_pLeftAxisOffset = 0;
                        m_pRightAxisOffset = 0;
                        m_pLeftAxisScaleBreak = null;
                        m_pRightAxisScaleBreak = null;

                        m_cAxisStateXTemp.CME(
                                ref m_pLeftAxisScaleBreak,
                                ref m_pRightAxisScaleBreak,
                                ref m_pLeftAxisOffset,
                                ref m_pRightAxisOffset);

                        if (m_pLeftAxisScaleBreak != null)
                        {
                            if (m_pLeftAxisScaleBreak.m_style != AxisRangeGapStyle.None)
                            {
                                JBD(
                                        m_cAxisStateXTemp,
                                        null,
                                        m_pLeftAxisScaleBreak);
                            }
                        }
                    }
                    else
                    {

                        // Without entries in RYB.A the axis is laid out once over its full minimum
                        // to maximum, with no segment object.
                        IBD(
                            m_cAxisStateXTemp,
                            0,
                            1,
                            m_fAxisStateXTemp,
                            m_viewXY.ZT.Height,
                            0,
                            m_cAxisStateXTemp.m_dMinimum,
                            m_cAxisStateXTemp.m_dMaximum,
                            bDrawLabels,
                            bDrawBehindPredifinedMonoFill,
                            bWorldContentsRecalcStatus,
                            bDrawBehindPredifined,
                            true,
                            ref m_cListOfIndividualTextPaintCommandsTemp,
                            ref m_cListOfIndividualTextPaintCommandsTemp2,
                            ref m_cListOfIndividualTextPaintCommandsTemp4,
                            null);

                    }

                    // The text items of all segments are drawn together only after every IBD call
                    // for this axis has run.
                    GN.YB(RectangleF.Empty);

                    if (m_cListOfIndividualTextPaintCommandsTemp.Count > 0)
                    {
                        GN.WB(m_cListOfIndividualTextPaintCommandsTemp);
                    }

                    if (0 < m_cListOfIndividualTextPaintCommandsTemp4.Count)
                    {
                        this.m_viewXY.RT.AddRange(m_cListOfIndividualTextPaintCommandsTemp4);
                        m_cListOfIndividualTextPaintCommandsTemp4.Clear();
                    }

                    ExtensionsClass.FB<BatchTextDrawItem>(m_cListOfIndividualTextPaintCommandsTemp);
                }

                // When VM is set, the alignment values stored in NM, OM, MM, PM, QM and RM at this
                // axis's index are written back into the axis. Title, units and the two tick
                // styles are written only if their list is non-empty and the target object exists.
                if (VM)
                {
                    if (NM.Count != 0 && m_cAxisStateXTemp.m_title != null)
                    {
                        m_cAxisStateXTemp.m_title.m_enumVertAlign = NM[iXAxis];
                    }

                    if (OM.Count != 0 && m_cAxisStateXTemp.m_units != null)
                    {
                        m_cAxisStateXTemp.m_units.m_enumVertAlign = OM[iXAxis];
                    }

                    m_cAxisStateXTemp.m_enumLabelsPos = MM[iXAxis];
                    m_cAxisStateXTemp.m_enumAlignment = PM[iXAxis];

                    if (QM.Count != 0 && m_cAxisStateXTemp.m_majorTickStyle != null)
                    {
                        m_cAxisStateXTemp.m_majorTickStyle.m_enumAlignment = QM[iXAxis];
                    }

                    if (RM.Count != 0 && m_cAxisStateXTemp.m_minorTickStyle != null)
                    {
                        m_cAxisStateXTemp.m_minorTickStyle.m_enumAlignment = RM[iXAxis];
                    }
                }

                m_cAxisStateXTemp.QEC();
            }

            // Temp2 holds items from every axis; they are drawn together here, after all axes,
            // with GDIRectFEmpty handed to GN.YB first.
            GN.YB(this.GDIRectFEmpty);

            if (m_cListOfIndividualTextPaintCommandsTemp2.Count > 0)
            {
                GN.WB(m_cListOfIndividualTextPaintCommandsTemp2);
            }

            ExtensionsClass.FB<BatchTextDrawItem>(m_cListOfIndividualTextPaintCommandsTemp2);

            // Hands back the rectangle read at the start of the method.
            GN.YB(dbgRegionRef);
        }

        /// <summary>
        /// Draws the cursors bound to axisX, mapping X values with minValue and maxValue, for the
        /// one layer selected by behind. segmentIndex is checked against the cursor's axis before a
        /// value inside a scale break is moved to the break's edge.
        /// </summary>
        void PaintXAxisCursors(AxisX axisX, double minValue, double maxValue, bool behind, int segmentIndex)
        {
            // A null cursor list counts as empty and returns at once, so nothing is drawn and no
            // track-point rectangle list is touched.
            int cursorCount = m_viewXY.m_listCursors != null ? m_viewXY.m_listCursors.Count : 0;
            if (cursorCount < 1)
            {
                return;
            }

            // Cursors are visited from the last index to the first.
            for (int cursorIndex = cursorCount - 1; cursorIndex >= 0; cursorIndex--)
            {
                LineSeriesCursor cursor = m_viewXY.m_listCursors[cursorIndex];

                // Only cursors whose m_bBehind equals behind are handled in this call; the others
                // are skipped entirely, including their rectangle list.
                if (cursor.m_bBehind != behind)
                {
                    continue;
                }

                if (cursor != null)
                {
                    cursor.YEC(m_viewXY);
                }

                // A cursor with no axis yet but a non-negative index is bound to that X axis on
                // first use, and only if the index is below the axis count; an out-of-range index
                // leaves DP null and the cursor is not drawn.
                if (cursor.DP == null && cursor.m_iAssignXAxisIndex >= 0)
                {
                    if (cursor.m_iAssignXAxisIndex < (m_viewXY.m_listXAxes != null ? m_viewXY.m_listXAxes.Count : 0))
                    {
                        cursor.DP = m_viewXY.m_listXAxes[cursor.m_iAssignXAxisIndex];
                    }
                }

                // Track points collected for this cursor feed both the point markers drawn below
                // and the hit rectangles rebuilt at the end of the loop body.
                List<PointInt> trackPoints = new List<PointInt>();

                if (cursor.Visible && cursor.DP == axisX)
                {
                    float coordX;
                    if (cursor.CP)
                    {
                        coordX = cursor.DP.XMD(cursor.m_dXValue, minValue, maxValue);
                    }
                    else
                    {
                        coordX = axisX.XMD(cursor.m_dXValue, minValue, maxValue);
                    }

                    // Rounds half up to a whole pixel for the series solvers. Example: 12.5 gives
                    // 13, 12.4 gives 12.
                    int roundedCoordX = (int)Math.Floor(coordX + 0.5f);

                    if (ChartTools.IB(coordX) && cursor.DP.JLE(segmentIndex))
                    {
                        // If the cursor value lies in a scale break, the line is moved to the
                        // nearer edge of the break. Example: break 10 to 20 and value 13 gives
                        // distances 3 and 7, so the begin edge at 10 is used; on a tie the end
                        // edge is chosen.
                        ScaleBreak scaleBreak = cursor.DP.EME(cursor.m_dXValue);
                        if (scaleBreak != null)
                        {
                            if (Math.Abs(scaleBreak.m_dBegin - cursor.m_dXValue) < Math.Abs(scaleBreak.m_dEnd - cursor.m_dXValue))
                            {
                                coordX = cursor.DP.XMD(scaleBreak.m_dBegin, false);
                            }
                            else
                            {
                                coordX = cursor.DP.XMD(scaleBreak.m_dEnd, false);
                            }
                        }
                    }

                    // Cursors whose pixel lies left of the left margin or right of au minus the
                    // right margin are skipped; continue also skips the rectangle rebuild, so such
                    // a cursor keeps its previous rectangles.
                    if (ChartTools.IB(coordX) || coordX < m_viewXY.m_iMarginLeft || coordX > au - m_viewXY.m_iMarginRight)
                    {
                        continue;
                    }

                    // Series are only examined for tracking styles or when snapping is on; a plain
                    // cursor draws just its vertical line.
                    if (cursor.m_enumStyle == CursorStyle.HairCrossTracking || cursor.m_enumStyle == CursorStyle.PointTracking || cursor.m_bSnapToPoints)
                    {
                        IList<PointLineSeriesBase> lineSeriesList = m_viewXY.GetAllLineSeries();

                        // The rectangle read here is passed back after the series loops; in
                        // between the view rectangle ZT is handed to GN.YB, so bars and points are
                        // drawn with ZT in place.
                        RectangleF savedClip = GN.XB();
                        GN.YB(m_viewXY.ZT);

                        // The tracking state, distance and value are passed by reference to LZC
                        // for every series, so they carry over from one series to the next within
                        // this cursor.
                        bool trackingState = false;
                        double trackingDistance = 0;
                        double cursorXValue = cursor.m_dXValue;
                        double trackingValue = 0;

                        foreach (PointLineSeriesBase lineSeries in lineSeriesList)
                        {
                            if (lineSeries.m_bVisible && lineSeries.m_bEnableCursorTracking && lineSeries.DP == axisX)
                            {
                                float seriesCoordX = coordX;
                                LineSeriesCoordinateSolveResult solveResult = default(LineSeriesCoordinateSolveResult);

                                // Freeform series are skipped here. High-low and progressive
                                // single-line series are solved at the rounded pixel first, so LZC
                                // gets a filled result; other series pass the default result.
                                if (!(lineSeries is FreeformPointLineSeries))
                                {
                                    if (lineSeries is HighLowSeriesBase || lineSeries is ProgressiveSingleLineSeriesBase)
                                    {
                                        solveResult = ((ISingleLineSeriesSolveResultReturningSeries)lineSeries).SolveYCoordAtXCoord(roundedCoordX, false);
                                    }

                                    LZC(axisX, minValue, maxValue, cursor, trackPoints, ref trackingState, ref trackingDistance, cursorXValue, ref trackingValue, lineSeries, ref seriesCoordX, ref solveResult, true);
                                }
                            }
                        }

                        foreach (HighLowSeriesBase highLowSeries in m_viewXY.GetAllHighLowSeries())
                        {
                            if (!(highLowSeries.m_bVisible && highLowSeries.m_bEnableCursorTracking && highLowSeries.DP == axisX))
                            {
                                continue;
                            }

                            float pointX = coordX;
                            // High-low series are handled again in their own loop, which draws the
                            // bars and adds the track points; a result whose status is not OK is
                            // skipped.
                            LineSeriesCoordinateSolveResult solveResult = ((ISingleLineSeriesSolveResultReturningSeries)highLowSeries).SolveYCoordAtXCoord(roundedCoordX, false);

                            if (solveResult.SolveStatus != LineSeriesSolveStatus.OK)
                            {
                                continue;
                            }

                            // With snapping, the X moves to the nearest data point. Without
                            // snapping, a result built from one point is treated as a single point
                            // and uses the low and high values MZC returns, not CoordTop and
                            // CoordBottom.
                            bool singlePoint = false;
                            if (cursor.m_bSnapToPoints)
                            {
                                pointX = solveResult.NearestX;
                            }
                            else if (solveResult.PointCount == 1)
                            {
                                singlePoint = true;
                            }

                            float lowCoordY = 0f;
                            float highCoordY = 0f;
                            MZC(highLowSeries, ref pointX, solveResult, singlePoint, ref lowCoordY, ref highCoordY, minValue, maxValue);

                            if (cursor.m_enumStyle == CursorStyle.HairCrossTracking)
                            {
                                // A thin hair-cross is always 1 pixel wide; otherwise the cursor
                                // line width is used, and the bar is moved up by half that width
                                // so it is centred on the value.
                                float lineWidth = cursor.m_bThinHairCross ? 1f : cursor.m_lineStyle.m_fWidth;
                                float lineY;

                                Color hairColor;
                                // With colour mixing the bar colour is taken from the cursor
                                // colour and the series line colour through CalculateGradient with
                                // weight 40.
                                if (cursor.m_bHairCrossColorMixing)
                                {
                                    hairColor = ExtensionsClass.CalculateGradient(cursor.m_lineStyle.m_color, highLowSeries.m_lineStyle.m_color, 40d);
                                }
                                else
                                {
                                    hairColor = cursor.m_lineStyle.m_color;
                                }

                                // Area series get one bar, at their top, placed half a pixel
                                // higher. Example: CoordTop 100 and width 3 give 100 - 0.5 - 1.5 =
                                // 98. A single point uses the low value instead.
                                if (highLowSeries is AreaSeries)
                                {
                                    if (cursor.m_bThinHairCross)
                                    {
                                        lineY = solveResult.CoordTop - 0.5f;
                                    }
                                    else
                                    {
                                        lineY = solveResult.CoordTop - 0.5f - lineWidth / 2f;
                                    }

                                    if (singlePoint)
                                    {
                                        lineY = lowCoordY - 0.5f;
                                    }

                                    // The bar always spans from the left margin to au minus the
                                    // right margin, whatever the cursor's own full-height setting.
                                    RectangleF hairRect = new RectangleF(m_viewXY.m_iMarginLeft, lineY, au - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, lineWidth);
                                    GN.ZB(hairRect, hairColor);
                                }
                                else
                                {
                                    // Other high-low series get two bars, at the top and at the
                                    // bottom; a single point uses its high and low values.
                                    // Example: CoordTop 100 and width 3 give a bar at 98.5.
                                    if (singlePoint)
                                    {
                                        lineY = cursor.m_bThinHairCross ? highCoordY : highCoordY - lineWidth / 2f;
                                    }
                                    else
                                    {
                                        lineY = cursor.m_bThinHairCross ? solveResult.CoordTop : solveResult.CoordTop - lineWidth / 2f;
                                    }

                                    RectangleF hairRect = new RectangleF(m_viewXY.m_iMarginLeft, lineY, au - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight, lineWidth);
                                    GN.ZB(hairRect, hairColor);

                                    if (singlePoint)
                                    {
                                        lineY = cursor.m_bThinHairCross ? lowCoordY : lowCoordY - lineWidth / 2f;
                                    }
                                    else
                                    {
                                        lineY = cursor.m_bThinHairCross ? solveResult.CoordBottom : solveResult.CoordBottom - lineWidth / 2f;
                                    }

                                    // The same rectangle is reused for the second bar, with only
                                    // its Y changed.
                                    hairRect.Y = lineY;
                                    GN.ZB(hairRect, hairColor);
                                }
                            }
                            else if (cursor.m_enumStyle == CursorStyle.PointTracking)
                            {
                                // A HighLowSeries adds a bottom point and a top point; any other
                                // high-low series adds only the top point. The float coordinates
                                // are cut to whole pixels by the int casts.
                                float pointY = solveResult.CoordBottom;

                                if (highLowSeries is HighLowSeries)
                                {
                                    if (singlePoint)
                                    {
                                        pointY = lowCoordY;
                                    }
                                    trackPoints.Add(new PointInt((int)pointX, (int)pointY));
                                }

                                if (singlePoint)
                                {
                                    pointY = highCoordY;
                                }
                                else
                                {
                                    pointY = solveResult.CoordTop;
                                }
                                trackPoints.Add(new PointInt((int)pointX, (int)pointY));
                            }
                        }

                        GN.YB(savedClip);
                    }

                    // A full-height cursor runs from 0 down to at; otherwise it covers only the
                    // view rectangle, from the top margin for ZT.Height pixels.
                    int lineTop = 0;
                    int lineHeight = at;
                    if (!cursor.m_bFullHeight)
                    {
                        lineTop = m_viewXY.m_iMarginTop;
                        lineHeight = m_viewXY.ZT.Height;
                    }

                    // The line's left edge is rounded so the line sits centred on the value.
                    // Example: coordX 100 and width 3 give RoundToInt(100 - 1.5 + 0.5) = 99, and
                    // the centre used for drawing is 99 + 1.5 = 100.5.
                    float lineLeft = MathRoutines.RoundToInt(coordX - cursor.m_lineStyle.m_fWidth / 2f + 0.5f);
                    // The vertical line rectangle is stored on the cursor, so it holds the
                    // position from the latest paint of that cursor.
                    cursor.m_rectVerticalLine = new RectangleF(lineLeft, lineTop, cursor.m_lineStyle.m_fWidth, lineHeight);

                    // Highlighting applies only while the mouse is over the cursor or dragging it,
                    // and only when a highlight mode other than None is set.
                    bool highlighted = (cursor.LO == MouseItemBase.ObjectMouseState.IdleMouseOver || cursor.LO == MouseItemBase.ObjectMouseState.Drag)
                        && cursor.m_mouseHighlight != MouseOverHighlight.None;

                    float lineCenterX = cursor.m_rectVerticalLine.Left + cursor.m_lineStyle.m_fWidth / 2f;

                    if (highlighted)
                    {
                        Color highlightColor = cursor.m_lineStyle.m_color;
                        if (cursor.m_mouseHighlight == MouseOverHighlight.Simple)
                        {
                            // Simple mixes the line colour with white, at the line's own alpha, at
                            // weight 50; Blink increments ar and mixes with ad at weight 50.
                            highlightColor = ExtensionsClass.CalculateGradient(cursor.m_lineStyle.m_color, Color.FromArgb(cursor.m_lineStyle.m_color.A, Color.White), 50d);
                        }
                        else if (cursor.m_mouseHighlight == MouseOverHighlight.Blink)
                        {
                            ar++;
                            highlightColor = ExtensionsClass.CalculateGradient(cursor.m_lineStyle.m_color, ad, 50d);
                        }

                        // A separate style is built with the highlight colour and the other line
                        // settings copied, so the cursor's own style is not changed; it is
                        // disposed right after drawing.
                        LineStyle highlightLineStyle = new LineStyle(null);
                        highlightLineStyle.m_color = highlightColor;
                        highlightLineStyle.m_enumAntiAliasing = cursor.m_lineStyle.m_enumAntiAliasing;
                        highlightLineStyle.KO = cursor.m_lineStyle.KO;
                        highlightLineStyle.m_enumPattern = cursor.m_lineStyle.m_enumPattern;
                        highlightLineStyle.m_fWidth = cursor.m_lineStyle.m_fWidth;
                        highlightLineStyle.m_iPatternScale = cursor.m_lineStyle.m_iPatternScale;

                        var lineData = GN.SB(new PointFloat[] { new PointFloat(lineCenterX, cursor.m_rectVerticalLine.Top), new PointFloat(lineCenterX, cursor.m_rectVerticalLine.Bottom) }, true, highlightLineStyle, false);
                        GN.HB(lineData, true);
                        highlightLineStyle.Dispose();

                        if (cursor.m_enumStyle == CursorStyle.PointTracking)
                        {
                            RectangleF savedClip = GN.XB();
                            GN.YB(m_viewXY.ZT);

                            // The point style colours are brightened towards white in place and
                            // restored after the points are drawn, so the cursor's style is
                            // unchanged once painting ends.
                            Color savedColor1 = cursor.m_pointStyle.m_color1;
                            Color savedColor2 = cursor.m_pointStyle.m_color2;
                            Color savedColor3 = cursor.m_pointStyle.m_color3;
                            Color savedColorBorder = cursor.m_pointStyle.m_colorBorder;
                            Color savedColorTint = cursor.m_pointStyle.m_colorBitmapImageTint;

                            cursor.m_pointStyle.m_color1 = ExtensionsClass.CalculateGradient(cursor.m_pointStyle.m_color1, Color.FromArgb(cursor.m_pointStyle.m_color1.A, Color.White), 50d);
                            cursor.m_pointStyle.m_color2 = ExtensionsClass.CalculateGradient(cursor.m_pointStyle.m_color2, Color.FromArgb(cursor.m_pointStyle.m_color2.A, Color.White), 50d);
                            cursor.m_pointStyle.m_color3 = ExtensionsClass.CalculateGradient(cursor.m_pointStyle.m_color3, Color.FromArgb(cursor.m_pointStyle.m_color3.A, Color.White), 50d);
                            cursor.m_pointStyle.m_colorBorder = ExtensionsClass.CalculateGradient(cursor.m_pointStyle.m_colorBorder, Color.FromArgb(cursor.m_pointStyle.m_colorBorder.A, Color.White), 50d);
                            cursor.m_pointStyle.m_colorBitmapImageTint = Color.Gray;

                            foreach (PointInt trackPoint in trackPoints)
                            {
                                GN.KC(ExtensionsClass.SC(cursor.m_pointStyle), trackPoint.X, trackPoint.Y);
                            }

                            cursor.m_pointStyle.m_color1 = savedColor1;
                            cursor.m_pointStyle.m_color2 = savedColor2;
                            cursor.m_pointStyle.m_color3 = savedColor3;
                            cursor.m_pointStyle.m_colorBorder = savedColorBorder;
                            cursor.m_pointStyle.m_colorBitmapImageTint = savedColorTint;

                            GN.YB(savedClip);
                        }
                    }
                    else
                    {
                        var lineData = GN.SB(new PointFloat[] { new PointFloat(lineCenterX, cursor.m_rectVerticalLine.Top), new PointFloat(lineCenterX, cursor.m_rectVerticalLine.Bottom) }, true, cursor.m_lineStyle, false);
                        GN.HB(lineData, true);

                        if (cursor.m_enumStyle == CursorStyle.PointTracking)
                        {
                            RectangleF savedClip = GN.XB();
                            GN.YB(m_viewXY.ZT);

                            foreach (PointInt trackPoint in trackPoints)
                            {
                                GN.KC(ExtensionsClass.SC(cursor.m_pointStyle), trackPoint.X, trackPoint.Y);
                            }

                            GN.YB(savedClip);
                        }
                    }
                }

                // The list is rebuilt only for cursors bound to this axis.
                if (cursor.DP == axisX)
                {
                    cursor.m_listTrackPointRectangles.Clear();
                }

                float borderWidth = cursor.m_pointStyle.m_fBorderWidth;

                foreach (PointInt trackPoint in trackPoints)
                {
                    RectangleF trackRect;

                    // Each rectangle is the point size plus the border on both sides, centred on
                    // the point. Flag shapes are moved right by half the width plus half the body
                    // thickness and up by half the height. Example: size 10 by 10, border 1, point
                    // (50, 60) gives a plain rectangle at (44, 54) sized 12 by 12.
                    if (cursor.m_pointStyle.m_enumShape == Shape.Flag || cursor.m_pointStyle.m_enumShape == Shape.FlagLightning)
                    {
                        float flagOffsetY = -(cursor.m_pointStyle.m_fHeight / 2f);
                        float flagOffsetX = cursor.m_pointStyle.m_fWidth / 2f + cursor.m_pointStyle.m_fBodyThickness / 2f;

                        trackRect = new RectangleF(
                            trackPoint.X - cursor.m_pointStyle.m_fWidth / 2f - borderWidth + flagOffsetX,
                            trackPoint.Y - cursor.m_pointStyle.m_fHeight / 2f - borderWidth + flagOffsetY,
                            cursor.m_pointStyle.m_fWidth + 2f * borderWidth,
                            cursor.m_pointStyle.m_fHeight + 2f * borderWidth);
                    }
                    else
                    {
                        trackRect = new RectangleF(
                            trackPoint.X - cursor.m_pointStyle.m_fWidth / 2f - borderWidth,
                            trackPoint.Y - cursor.m_pointStyle.m_fHeight / 2f - borderWidth,
                            cursor.m_pointStyle.m_fWidth + 2f * borderWidth,
                            cursor.m_pointStyle.m_fHeight + 2f * borderWidth);
                    }

                    cursor.m_listTrackPointRectangles.Add(trackRect);
                }
            }
        }

        /// <summary>
        /// Draws the markers for one X axis range. Items are sorted into three lists by clipping
        /// flags and drawn after the loop, each under its own rectangle, so GN.YB is called once
        /// per list, not once per marker.
        /// </summary>
        void PaintXAxisEventMarkers(AxisX axisX, double minValue, double maxValue, int segmentIndex)
        {
            // A null or empty marker list returns at once, before the rectangle is read.
            if (m_viewXY.m_listChartEventMarkers == null || m_viewXY.m_listChartEventMarkers.Count < 1)
            {
                return;
            }

            float markerX;
            float markerY;

            List<BatchTextDrawItem> unclippedItems = new List<BatchTextDrawItem>();
            List<BatchTextDrawItem> xRangeClippedItems = new List<BatchTextDrawItem>(9);
            List<BatchTextDrawItem> graphClippedItems = new List<BatchTextDrawItem>();

            RectangleF currentClip = GN.XB();
            // graphClip is the intersection of the view's AU rectangle with the rectangle in place
            // on entry, so it never reaches outside that rectangle.
            RectangleF graphClip = RectangleF.Intersect(m_viewXY.AU, currentClip);

            IList<ChartEventMarker> markers = m_viewXY.m_listChartEventMarkers;

            foreach (ChartEventMarker marker in markers)
            {
                // YEC is called only for axis-bound markers that have no axis yet, and it runs
                // even for markers that are not visible.
                if (marker.DP == null && marker.m_bBindToXAxis)
                {
                    marker.YEC(m_viewXY);
                }

                if (!marker.m_bVisible)
                {
                    continue;
                }

                // Axis-bound markers are kept only if they belong to axisX and KME accepts their X
                // value with their own X-range clip flag; unbound markers start at X 0.
                if (marker.m_bBindToXAxis)
                {
                    if (marker.DP != axisX || !AxisX.KME(axisX, 0, marker.m_dXValue, marker.m_bClipInsideXRange))
                    {
                        continue;
                    }
                    markerX = axisX.XMD(marker.m_dXValue, minValue, maxValue);
                }
                else
                {
                    markerX = 0f;
                }

                // GraphCenter is the midpoint between the top margin and at minus the bottom
                // margin. Example: at 400, top margin 20 and bottom margin 40 give (400 - 40 + 20)
                // / 2 = 190. Any other value falls back to the same centre.
                switch (marker.m_enumVertPosition)
                {
                    case ChartEventMarkerVerticalPosition.Top:
                        markerY = 0f;
                        break;
                    case ChartEventMarkerVerticalPosition.GraphTop:
                        markerY = m_viewXY.m_iMarginTop;
                        break;
                    case ChartEventMarkerVerticalPosition.GraphCenter:
                        markerY = (at - m_viewXY.m_iMarginBottom + m_viewXY.m_iMarginTop) / 2f;
                        break;
                    case ChartEventMarkerVerticalPosition.GraphBottom:
                        markerY = at - m_viewXY.m_iMarginBottom;
                        break;
                    case ChartEventMarkerVerticalPosition.Bottom:
                        markerY = at;
                        break;
                    default:
                        markerY = (at - m_viewXY.m_iMarginBottom + m_viewXY.m_iMarginTop) / 2f;
                        break;
                }

                if (marker.CP)
                {
                    // In this mode both coordinates come from BP, X through axisX and Y through
                    // EP, with the first Y axis used when EP is null.
                    if (ak == global::A.ZK.C)
                    {
                        AxisY axisY = marker.EP;
                        if (axisY == null)
                        {
                            axisY = m_viewXY.m_listYAxes[0];
                        }
                        markerX = axisX.ValueToCoord(marker.BP.X, true);
                        markerY = axisY.XMD(marker.BP.Y);
                    }
                    else
                    {
                        if (marker.m_bBindToXAxis)
                        {
                            markerX = axisX.ValueToCoord(marker.BP.X, true);
                        }
                        else
                        {
                            // The offset is subtracted here and added back below, so without an
                            // axis the final X is QO + SO + FCB and the final Y is RO + TO + GCB.
                            markerX = marker.QO + marker.SO - marker.m_offset.m_iX + marker.FCB;
                        }

                        AxisY axisY = marker.EP;
                        if (axisY != null)
                        {
                            markerY = axisY.XMD(marker.BP.Y);
                        }
                        else
                        {
                            markerY = marker.RO + marker.TO - marker.m_offset.m_iY + marker.GCB;
                        }
                    }
                }

                // The offset is added to every marker's position, also in the bound and unbound
                // cases above.
                markerX += marker.m_offset.m_iX;
                markerY += marker.m_offset.m_iY;

                // The clipped flag passed to PAD is true when either clip setting is on; graph
                // clipping wins when both are set.
                bool clipped = marker.m_bClipInsideXRange || marker.m_bClipInsideGraph;

                // The rectangle passed to GN.YB around each PAD call matches the one used when its
                // list is drawn below; the entry rectangle is put back after graph and unclipped
                // markers.
                if (marker.m_bClipInsideGraph)
                {
                    GN.YB(graphClip);
                    this.PAD<PointShapeStyle>(markerX, markerY, marker, 0, ref graphClippedItems, clipped);
                    GN.YB(currentClip);
                }
                else if (!marker.m_bClipInsideXRange)
                {
                    GN.YB(Rectangle.Empty);
                    this.PAD<PointShapeStyle>(markerX, markerY, marker, 0, ref unclippedItems, clipped);
                    GN.YB(currentClip);
                }
                else
                {
                    GN.YB(currentClip);
                    this.PAD<PointShapeStyle>(markerX, markerY, marker, 0, ref xRangeClippedItems, clipped);
                }
            }

            // Lists are drawn in the order unclipped, X-range, graph, and the entry rectangle is
            // restored after each flush that changed it.
            if (0 < unclippedItems.Count)
            {
                GN.YB(Rectangle.Empty);
                GN.WB(unclippedItems);
                GN.YB(currentClip);
            }

            if (0 < xRangeClippedItems.Count)
            {
                GN.YB(currentClip);
                GN.WB(xRangeClippedItems);
            }

            if (0 < graphClippedItems.Count)
            {
                GN.YB(graphClip);
                GN.WB(graphClippedItems);
                GN.YB(currentClip);
            }
        }
    }
}
